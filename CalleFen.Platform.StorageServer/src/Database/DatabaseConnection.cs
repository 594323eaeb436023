namespace CalleFen.Platform.StorageServer.Database
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Data.Common;
    using System.Data.SqlClient;
    using System.Threading;
    using CalleFen.Platform.Data.Metadata.CardModel;
    using CalleFen.Platform.StorageServer.Constants;

    /// <summary>
    /// Представляет соединение с сервером БД.
    /// </summary>
    /// <remarks>
    /// Данный класс предоставляет функционал для работы с сервером БД на более низком уровне, нежели это реализуемо на основе 
    /// класса <see cref="SessionRequest"/>. Как правило, этот класс не требуется использовать напрямую - работа с сервером ведется 
    /// запросами (<see cref="SessionRequest"/>), а установкой и закрытием соединения занимается веб-сервер. Исключение составляет 
    /// добавление данных в БД с использованием метода <see cref="WriteToServer"/>, который недоступен в SessionRequest.
    /// </remarks>
    public sealed class DatabaseConnection : IDisposable
    {
        /// <summary>
        /// Keys for the EventHandlerList; each event is identified by object reference, so these
        /// must stay unique instances.
        /// </summary>
        private static class ConnectionEvents
        {
            public static readonly object BeforeTransactionCommitEvent = new Object();
            public static readonly object AfterTransactionCommitEvent = new Object();
            public static readonly object BeforeTransactionRollbackEvent = new Object();
            public static readonly object AfterTransactionRollbackEvent = new Object();
        }

        /// <summary>
        /// Wait before each reconnect attempt to give the cluster time to move the SQL instance.
        /// </summary>
        private static readonly TimeSpan FailoverDelay = TimeSpan.FromSeconds(5);

        private const int NetworkPathWasNotFound = 53;
        private const int UnknownNetworkName = 64;
        private const int ConnectionClosedByHost = 10054;
        /// <summary>
        /// Reconnect stops once the retry counter exceeds this, so up to five attempts are made,
        /// about 25 seconds of waiting.
        /// </summary>
        private const int FailoverRetries = 3;


        /// <summary>
        /// Базовые параметры соединения.
        /// </summary>
        private DatabaseParameters m_baseParams;

        /// <summary>
        /// Подключение к серверу БД.
        /// </summary>
        private DbConnection m_connection;

        /// <summary>
        /// Текущая транзакция. Будет равна <b>null</b> если транзакция не стартована.
        /// </summary>
        private DbTransaction m_trans;

        /// <summary>
        /// Обработчики событий с использованием вспомогательного класса <see cref="EventHandlerList"/>.
        /// </summary>
        private EventHandlerList m_events;

        /// <summary>
        /// Создает новый экземпляр подключения к БД.
        /// </summary>
        internal DatabaseConnection(DatabaseParameters baseParams)
        {
            m_baseParams = baseParams;
            m_connection = CreateConnection(baseParams);

            m_events = new EventHandlerList();

            try
            {
                m_connection.Open();
            }
            catch (Exception ex)
            {
                // A failover during the first open is retried through Reconnect; any other
                // failure, or a failed reconnect, is rethrown.
                if (!ProcessException(ex)) throw;
            }
        }

        internal DbConnection CreateConnection(DatabaseParameters baseParams)
        {
            if (!baseParams.IsSqlConnection)
                throw new NotSupportedException();

            // On SQL version 9 and above MARS is forced on so several readers can be open on one
            // connection at once.
            if (baseParams.SqlVersion >= 9)
            {
                var builder = new SqlConnectionStringBuilder(baseParams.ConnectionString);

                builder.MultipleActiveResultSets = true;

                return new SqlConnection(builder.ToString());
            }

            return new SqlConnection(baseParams.ConnectionString);
        }

        /// <summary>
        /// Освобождает ресурсы, занятые классом.
        /// </summary>
        public void Dispose()
        {
            // Transaction is disposed before the connection it belongs to.
            if (m_trans != null)
            {
                m_trans.Dispose();
                m_trans = null;
            }

            if (m_connection != null)
            {
                m_connection.Dispose();
                m_connection = null;
            }

            if (m_events != null)
            {
                m_events.Dispose();
                m_events = null;
            }

            m_baseParams = null;
        }

        #region Transaction events

        /// <summary>
        /// Происходит перед началом фиксации транзакции.
        /// </summary>
        public event EventHandler BeforeTransactionCommit
        {
            add { m_events.AddHandler(ConnectionEvents.BeforeTransactionCommitEvent, value); }
            remove { m_events.RemoveHandler(ConnectionEvents.BeforeTransactionCommitEvent, value); }
        }

        /// <summary>
        /// Вызывает обработчики события <see cref="BeforeTransactionCommit"/>.
        /// </summary>
        private void OnBeforeTransactionCommit(EventArgs e)
        {
            var handler = (EventHandler)m_events[ConnectionEvents.BeforeTransactionCommitEvent];
            if (handler != null) handler(this, e);
        }

        /// <summary>
        /// Происходит после фиксации транзакции.
        /// </summary>
        public event EventHandler AfterTransactionCommit
        {
            add { m_events.AddHandler(ConnectionEvents.AfterTransactionCommitEvent, value); }
            remove { m_events.RemoveHandler(ConnectionEvents.AfterTransactionCommitEvent, value); }
        }

        /// <summary>
        /// Вызывает обработчики события <see cref="AfterTransactionCommit"/>.
        /// </summary>
        private void OnAfterTransactionCommit(EventArgs e)
        {
            var handler = (EventHandler)m_events[ConnectionEvents.AfterTransactionCommitEvent];
            if (handler != null) handler(this, e);
        }

        /// <summary>
        /// Происходит перед выполнением отмены транзакции.
        /// </summary>
        public event EventHandler BeforeTransactionRollback
        {
            add { m_events.AddHandler(ConnectionEvents.BeforeTransactionRollbackEvent, value); }
            remove { m_events.RemoveHandler(ConnectionEvents.BeforeTransactionRollbackEvent, value); }
        }

        /// <summary>
        /// Вызывает обработчики события <see cref="BeforeTransactionRollback"/>.
        /// </summary>
        private void OnBeforeTransactionRollback(EventArgs e)
        {
            var handler = (EventHandler)m_events[ConnectionEvents.BeforeTransactionRollbackEvent];
            if (handler != null) handler(this, e);
        }

        /// <summary>
        /// Происходит после отмены транзакции.
        /// </summary>
        public event EventHandler AfterTransactionRollback
        {
            add { m_events.AddHandler(ConnectionEvents.AfterTransactionRollbackEvent, value); }
            remove { m_events.RemoveHandler(ConnectionEvents.AfterTransactionRollbackEvent, value); }
        }

        /// <summary>
        /// Вызывает обработчики события <see cref="AfterTransactionRollback"/>.
        /// </summary>
        private void OnAfterTransactionRollback(EventArgs e)
        {
            var handler = (EventHandler)m_events[ConnectionEvents.AfterTransactionRollbackEvent];
            if (handler != null) handler(this, e);
        }

        #endregion

        /// <summary>
        /// Начинает транзакцию на указанном уровне изоляции.
        /// </summary>
        public void BeginTransaction(IsolationLevel transLevel)
        {
            // Only one transaction per connection; nested calls are rejected rather than stacked.
            if (m_trans != null) throw new InvalidOperationException("Transaction already started");

            m_trans = m_connection.BeginTransaction(transLevel);
        }

        /// <summary>
        /// Начинает транзакцию (на уровне изоляции из параметров соединения).
        /// </summary>
        public void BeginTransaction()
        {
            BeginTransaction(m_baseParams.IsolationLevel);
        }

        /// <summary>
        /// Фиксирует текущую транзакцию.
        /// </summary>
        public void CommitTransaction()
        {
            if (m_trans == null) throw new InvalidOperationException("Transaction not started");

            // Before-handlers run while the transaction is still open; an exception from them
            // skips the commit and leaves m_trans set.
            OnBeforeTransactionCommit(EventArgs.Empty);

            m_trans.Commit();
            // Cleared before the after-handlers run, so they see InTransaction as false.
            m_trans = null;

            OnAfterTransactionCommit(EventArgs.Empty);
        }

        /// <summary>
        /// Откатывает текущую транзакцию.
        /// </summary>
        public void RollbackTransaction()
        {
            // Before-handlers run while the transaction is still open; after-handlers run once it
            // is cleared.
            if (m_trans == null) throw new InvalidOperationException("Transaction not started");

            OnBeforeTransactionRollback(EventArgs.Empty);

            try
            {
                // A rollback failure is swallowed, so m_trans is always cleared and the connection
                // can start a new transaction.
                m_trans.Rollback();
            }
            catch
            {
                // Ничего, переживем
            }

            m_trans = null;

            OnAfterTransactionRollback(EventArgs.Empty);
        }

        /// <summary>
        /// Возвращает <b>true</b>, если в данный момент открыта транзакция.
        /// </summary>
        public Boolean InTransaction
        {
            get { return (m_trans != null); }
        }

        /// <summary>
        /// Записывает данные из таблицы в указанную таблицу на сервере.
        /// </summary>
        public void WriteToServer(DataTable table, string destTableName)
        {
            if (destTableName == null) throw new ArgumentNullException("destTableName");

            // Inside an open transaction the bulk copy joins it; otherwise it wraps the load in
            // its own internal transaction.
            var sqlBulk = (m_trans != null)
                ? new SqlBulkCopy((SqlConnection)m_connection, SqlBulkCopyOptions.Default, (SqlTransaction)m_trans)
                : new SqlBulkCopy((SqlConnection)m_connection, SqlBulkCopyOptions.UseInternalTransaction, null);

            sqlBulk.DestinationTableName = destTableName;
            try
            {
                sqlBulk.WriteToServer(table);
            }
            finally
            {
                sqlBulk.Close();
            }
        }

        public DatabaseCommand PrepareCommand(string commandText, CommandType commandType)
        {
            if (!m_baseParams.IsSqlConnection)
                throw new NotSupportedException();

            var command = new SqlCommand()
            {
                CommandText = commandText,
                CommandType = commandType,
                CommandTimeout = m_baseParams.CommandTimeout,
                Connection = (SqlConnection)m_connection
            };

            // Commands must be enlisted in the open transaction, otherwise SqlClient rejects them
            // on this connection.
            if (m_trans != null)
                command.Transaction = (SqlTransaction)m_trans;

            return new DatabaseCommand(command);
        }

        /// <summary>
        /// Создает объект команды (запрос).
        /// </summary>
        public DatabaseCommand PrepareStatement(string statementText)
        {
            return PrepareCommand(statementText, CommandType.Text);
        }

        /// <summary>
        /// Создает объект команды для вызова хранимой процедуры.
        /// </summary>
        public DatabaseCommand PrepareProcedure(string procName)
        {
            return PrepareCommand(procName, CommandType.StoredProcedure);
        }

        public DatabaseCommand PrepareProcedure(string procName, Guid objectID)
        {
            // The procedure name gets the object ID in braces and upper case, e.g.
            // "proc_{0A1B...}".
            var result = PrepareProcedure(string.Format("{0}_{1}", procName, objectID.ToString("B").ToUpper()));

            CardSection section = m_baseParams.CardDefs.GetSection(objectID);
            if (section != null)
            {
                result.CardSection = section;
            }

            return result;
        }

        /// <summary>
        /// Returns true only when the error is a failover and the connection was reopened; the
        /// failed command itself is not re-run.
        /// </summary>
        public bool ProcessException(Exception ex)
        {
            return IsClusterFailover(ex) && Reconnect();
        }

        private bool IsClusterFailover(Exception ex)
        {
            // Non-SQL exceptions map to 0 and are never treated as failover.
            var sqlEx = ex as SqlException;
            var errorCode = (sqlEx != null) ? sqlEx.Number : 0;

            switch (errorCode)
            {
                case NetworkPathWasNotFound:
                case UnknownNetworkName:
                case ConnectionClosedByHost:
                    return true;
            }

            return false;
        }

        private bool Reconnect()
        {
            StorageServerTrace.Runtime.TraceInformation(Resources.Trace_SqlClusterFailover, m_baseParams.Name);

            for (int retry = 0; ; retry++)
            {
                Thread.Sleep(FailoverDelay);

                try
                {
                    // The pool is cleared so the new connection does not reuse pooled connections
                    // to the old node.
                    if (m_baseParams.IsSqlConnection)
                        SqlConnection.ClearPool((SqlConnection)m_connection);

                    m_connection.Dispose();
                    m_connection = CreateConnection(m_baseParams);

                    m_connection.Open();

                    return true;
                }
                catch (Exception ex)
                {
                    // Errors that are not failover end the loop at once and Reconnect returns
                    // false.
                    if (!IsClusterFailover(ex) || retry > FailoverRetries) break;
                }
            }

            return false;
        }
    }
}

/*
 * Groups the storage server's Windows performance counters: overall totals, per-area timings, and
 * one workflow timing. Each counter is created once in the constructor as either a real counter or
 * a FakeCounter when dummy mode is on. Start begins only the three totals counters, while Stop
 * halts every counter and then publishes them through UpdateCounters. Publishing first rewrites
 * the SQL operation total as the sum of the per-area SQL timings, then updates each per-area
 * counter against OperationTime. A category that was missing when the type loaded is never
 * published.
 */
using System.Diagnostics;

namespace CalleFen.Platform.StorageServer.Performance
{
    internal sealed class ServerPerformance
    {
        /// <summary>
        /// These flags are computed once, when the type is first used, and stay fixed for the
        /// process; a category created later is not noticed until restart.
        /// </summary>
        private static readonly bool ServerTotalsCategoryExists = IsCategoryExists("CalleFen Storage Server Totals");
        private static readonly bool ServerMethodsCategoryExists = IsCategoryExists("CalleFen Storage Server Methods");
        private static readonly bool WorkflowCategoryExists = IsCategoryExists("CalleFen Workflow");

        /// <summary>
        /// Builds all 37 counters; category existence is not checked here, so counters are created
        /// even for a category that is absent and simply never published.
        /// </summary>
        public ServerPerformance(bool dummyMode)
        {
            // MethodCalls is the only integer counter; every other one is a time counter.
            this.MethodCalls = CreateIntegerCounter("CalleFen Storage Server Totals", "Method calls", dummyMode);
            this.OperationTime = CreateTimeCounter("CalleFen Storage Server Totals", "Operation Time", dummyMode);
            this.SQLOperationTime = CreateTimeCounter("CalleFen Storage Server Totals", "SQL Operation Time", dummyMode);
            // Counters named with a leading "%" live in the Methods category and are published
            // against OperationTime.
            this.SearchTranslation = CreateTimeCounter("CalleFen Storage Server Methods", "% Search Query Translation", dummyMode);
            this.SearchRun = CreateTimeCounter("CalleFen Storage Server Methods", "% Search Query Execution", dummyMode);
            this.SearchSecurityCheck = CreateTimeCounter("CalleFen Storage Server Methods", "% Search Results Security Check", dummyMode);
            this.SearchProcessResults = CreateTimeCounter("CalleFen Storage Server Methods", "% Search Results Processing", dummyMode);
            this.DataProcessing = CreateTimeCounter("CalleFen Storage Server Methods", "% Data Processing", dummyMode);
            this.DataSqlProcessing = CreateTimeCounter("CalleFen Storage Server Methods", "% Data SQL Processing", dummyMode);
            this.CardProcessing = CreateTimeCounter("CalleFen Storage Server Methods", "% Card Processing", dummyMode);
            this.CardSqlProcessing = CreateTimeCounter("CalleFen Storage Server Methods", "% Card SQL Processing", dummyMode);
            this.CursorProcessing = CreateTimeCounter("CalleFen Storage Server Methods", "% Cursor Processing", dummyMode);
            this.CursorSqlProcessing = CreateTimeCounter("CalleFen Storage Server Methods", "% Cursor SQL Processing", dummyMode);
            this.FileProcessing = CreateTimeCounter("CalleFen Storage Server Methods", "% File Processing", dummyMode);
            this.FileSqlProcessing = CreateTimeCounter("CalleFen Storage Server Methods", "% File SQL Processing", dummyMode);
            this.LinkProcessing = CreateTimeCounter("CalleFen Storage Server Methods", "% Link Processing", dummyMode);
            this.LinkSqlProcessing = CreateTimeCounter("CalleFen Storage Server Methods", "% Link SQL Processing", dummyMode);
            this.LockProcessing = CreateTimeCounter("CalleFen Storage Server Methods", "% Lock Processing", dummyMode);
            this.LockSqlProcessing = CreateTimeCounter("CalleFen Storage Server Methods", "% Lock SQL Processing", dummyMode);
            this.LogProcessing = CreateTimeCounter("CalleFen Storage Server Methods", "% Log Processing", dummyMode);
            this.LogSqlProcessing = CreateTimeCounter("CalleFen Storage Server Methods", "% Log SQL Processing", dummyMode);
            this.NumeratorProcessing = CreateTimeCounter("CalleFen Storage Server Methods", "% Numerator Processing", dummyMode);
            this.NumeratorSqlProcessing = CreateTimeCounter("CalleFen Storage Server Methods", "% Numerator SQL Processing", dummyMode);
            this.FolderProcessing = CreateTimeCounter("CalleFen Storage Server Methods", "% Folder Processing", dummyMode);
            this.FolderSqlProcessing = CreateTimeCounter("CalleFen Storage Server Methods", "% Folder SQL Processing", dummyMode);
            this.CryptoProcessing = CreateTimeCounter("CalleFen Storage Server Methods", "% Crypto Processing", dummyMode);
            this.CryptoSqlProcessing = CreateTimeCounter("CalleFen Storage Server Methods", "% Crypto SQL Processing", dummyMode);
            this.SecurityProcessing = CreateTimeCounter("CalleFen Storage Server Methods", "% Security Processing", dummyMode);
            this.SecurityAccessCheckProcessing = CreateTimeCounter("CalleFen Storage Server Methods", "% Security Access Check Processing", dummyMode);
            this.SecuritySqlProcessing = CreateTimeCounter("CalleFen Storage Server Methods", "% Security SQL Processing", dummyMode);
            this.ViewProcessing = CreateTimeCounter("CalleFen Storage Server Methods", "% View Processing", dummyMode);
            this.ViewSqlProcessing = CreateTimeCounter("CalleFen Storage Server Methods", "% View SQL Processing", dummyMode);
            this.TransformationProcessing = CreateTimeCounter("CalleFen Storage Server Methods", "% Transformation Processing", dummyMode);
            this.TransformationSqlProcessing = CreateTimeCounter("CalleFen Storage Server Methods", "% Transformation SQL Processing", dummyMode);
            this.ReportProcessing = CreateTimeCounter("CalleFen Storage Server Methods", "% Report Processing", dummyMode);
            this.ReportSqlProcessing = CreateTimeCounter("CalleFen Storage Server Methods", "% Report SQL Processing", dummyMode);

            // The workflow counter has its own category and its own existence flag.
            this.WorkflowProcessing = CreateTimeCounter("CalleFen Workflow", "% Workflow Processing", dummyMode);
        }

        /// <summary>
        /// Public readonly fields assigned once in the constructor; code outside this class reaches
        /// each counter directly.
        /// </summary>
        public readonly ICounter MethodCalls;
        public readonly ICounter OperationTime;
        public readonly ICounter SQLOperationTime;
        public readonly ICounter SearchTranslation;
        public readonly ICounter SearchRun;
        public readonly ICounter SearchSecurityCheck;
        public readonly ICounter SearchProcessResults;
        public readonly ICounter WorkflowProcessing;
        public readonly ICounter DataProcessing;
        public readonly ICounter DataSqlProcessing;
        public readonly ICounter CardProcessing;
        public readonly ICounter CardSqlProcessing;
        public readonly ICounter CursorProcessing;
        public readonly ICounter CursorSqlProcessing;
        public readonly ICounter FileProcessing;
        public readonly ICounter FileSqlProcessing;
        public readonly ICounter LinkProcessing;
        public readonly ICounter LinkSqlProcessing;
        public readonly ICounter LockProcessing;
        public readonly ICounter LockSqlProcessing;
        public readonly ICounter LogProcessing;
        public readonly ICounter LogSqlProcessing;
        public readonly ICounter NumeratorProcessing;
        public readonly ICounter NumeratorSqlProcessing;
        public readonly ICounter FolderProcessing;
        public readonly ICounter FolderSqlProcessing;
        public readonly ICounter CryptoProcessing;
        public readonly ICounter CryptoSqlProcessing;
        public readonly ICounter SecurityProcessing;
        public readonly ICounter SecurityAccessCheckProcessing;
        public readonly ICounter SecuritySqlProcessing;
        public readonly ICounter ViewProcessing;
        public readonly ICounter ViewSqlProcessing;
        public readonly ICounter TransformationProcessing;
        public readonly ICounter TransformationSqlProcessing;
        public readonly ICounter ReportProcessing;
        public readonly ICounter ReportSqlProcessing;

        /// <summary>
        /// Resets every counter, including the per-area ones that Start leaves alone.
        /// </summary>
        public void Reset()
        {
            this.MethodCalls.Reset();
            this.OperationTime.Reset();
            this.SQLOperationTime.Reset();
            this.SearchTranslation.Reset();
            this.SearchRun.Reset();
            this.SearchSecurityCheck.Reset();
            this.SearchProcessResults.Reset();
            this.WorkflowProcessing.Reset();
            this.DataProcessing.Reset();
            this.DataSqlProcessing.Reset();
            this.CardProcessing.Reset();
            this.CardSqlProcessing.Reset();
            this.CursorProcessing.Reset();
            this.CursorSqlProcessing.Reset();
            this.FileProcessing.Reset();
            this.FileSqlProcessing.Reset();
            this.LinkProcessing.Reset();
            this.LinkSqlProcessing.Reset();
            this.LockProcessing.Reset();
            this.LockSqlProcessing.Reset();
            this.LogProcessing.Reset();
            this.LogSqlProcessing.Reset();
            this.NumeratorProcessing.Reset();
            this.NumeratorSqlProcessing.Reset();
            this.FolderProcessing.Reset();
            this.FolderSqlProcessing.Reset();
            this.CryptoProcessing.Reset();
            this.CryptoSqlProcessing.Reset();
            this.SecurityProcessing.Reset();
            this.SecurityAccessCheckProcessing.Reset();
            this.SecuritySqlProcessing.Reset();
            this.ViewProcessing.Reset();
            this.ViewSqlProcessing.Reset();
            this.TransformationProcessing.Reset();
            this.TransformationSqlProcessing.Reset();
            this.ReportProcessing.Reset();
            this.ReportSqlProcessing.Reset();
        }

        /// <summary>
        /// Starts only the three totals counters; no per-area counter is started here.
        /// </summary>
        public void Start()
        {
            this.MethodCalls.Start();
            this.OperationTime.Start();
            this.SQLOperationTime.Start();
        }

        /// <summary>
        /// Stops every counter before publishing, so the totals and sums read in UpdateCounters
        /// include the interval that just ended.
        /// </summary>
        public void Stop()
        {
            this.MethodCalls.Stop();
            this.OperationTime.Stop();
            this.SQLOperationTime.Stop();
            this.SearchTranslation.Stop();
            this.SearchRun.Stop();
            this.SearchSecurityCheck.Stop();
            this.SearchProcessResults.Stop();
            this.WorkflowProcessing.Stop();
            this.DataProcessing.Stop();
            this.DataSqlProcessing.Stop();
            this.CardProcessing.Stop();
            this.CardSqlProcessing.Stop();
            this.CursorProcessing.Stop();
            this.CursorSqlProcessing.Stop();
            this.FileProcessing.Stop();
            this.FileSqlProcessing.Stop();
            this.LinkProcessing.Stop();
            this.LinkSqlProcessing.Stop();
            this.LockProcessing.Stop();
            this.LockSqlProcessing.Stop();
            this.LogProcessing.Stop();
            this.LogSqlProcessing.Stop();
            this.NumeratorProcessing.Stop();
            this.NumeratorSqlProcessing.Stop();
            this.FolderProcessing.Stop();
            this.FolderSqlProcessing.Stop();
            this.CryptoProcessing.Stop();
            this.CryptoSqlProcessing.Stop();
            this.SecurityProcessing.Stop();
            this.SecurityAccessCheckProcessing.Stop();
            this.SecuritySqlProcessing.Stop();
            this.ViewProcessing.Stop();
            this.ViewSqlProcessing.Stop();
            this.TransformationProcessing.Stop();
            this.TransformationSqlProcessing.Stop();
            this.ReportProcessing.Stop();
            this.ReportSqlProcessing.Stop();

            this.UpdateCounters();
        }

        /// <summary>
        /// Установка связей счетчиков.
        /// </summary>
        private void UpdateCounters()
        {
            // SQLOperationTime's total is overwritten, not added to: it becomes the sum of the 14
            // per-area SQL counters, so any time it measured itself is replaced. For example,
            // DataSql 40 and CardSql 10 with the others at 0 give 50.
            // SecurityAccessCheckProcessing and the non-SQL counters are not part of the sum.
            if (ServerTotalsCategoryExists)
            {
                this.SQLOperationTime.Total = this.DataSqlProcessing.Total + this.CardSqlProcessing.Total + this.CursorSqlProcessing.Total + this.FileSqlProcessing.Total +
                    this.LinkSqlProcessing.Total + this.LockSqlProcessing.Total + this.LogSqlProcessing.Total + this.NumeratorSqlProcessing.Total +
                    this.FolderSqlProcessing.Total + this.CryptoSqlProcessing.Total + this.SecuritySqlProcessing.Total + this.ViewSqlProcessing.Total +
                    this.TransformationSqlProcessing.Total + this.ReportSqlProcessing.Total;

                // Totals counters are published with a null argument, after the total has been
                // set, so the SQL figure published here is the computed sum.
                this.MethodCalls.Update(null);
                this.OperationTime.Update(null);
                this.SQLOperationTime.Update(null);
            }

            // Each per-area counter is published with OperationTime as its argument. OperationTime
            // itself is published only when the totals category exists.
            if (ServerMethodsCategoryExists)
            {
                this.SearchTranslation.Update(this.OperationTime);
                this.SearchRun.Update(this.OperationTime);
                this.SearchSecurityCheck.Update(this.OperationTime);
                this.SearchProcessResults.Update(this.OperationTime);
                this.DataProcessing.Update(this.OperationTime);
                this.DataSqlProcessing.Update(this.OperationTime);
                this.CardProcessing.Update(this.OperationTime);
                this.CardSqlProcessing.Update(this.OperationTime);
                this.CursorProcessing.Update(this.OperationTime);
                this.CursorSqlProcessing.Update(this.OperationTime);
                this.FileProcessing.Update(this.OperationTime);
                this.FileSqlProcessing.Update(this.OperationTime);
                this.LinkProcessing.Update(this.OperationTime);
                this.LinkSqlProcessing.Update(this.OperationTime);
                this.LockProcessing.Update(this.OperationTime);
                this.LockSqlProcessing.Update(this.OperationTime);
                this.LogProcessing.Update(this.OperationTime);
                this.LogSqlProcessing.Update(this.OperationTime);
                this.NumeratorProcessing.Update(this.OperationTime);
                this.NumeratorSqlProcessing.Update(this.OperationTime);
                this.FolderProcessing.Update(this.OperationTime);
                this.FolderSqlProcessing.Update(this.OperationTime);
                this.CryptoProcessing.Update(this.OperationTime);
                this.CryptoSqlProcessing.Update(this.OperationTime);
                this.SecurityProcessing.Update(this.OperationTime);
                this.SecurityAccessCheckProcessing.Update(this.OperationTime);
                this.SecuritySqlProcessing.Update(this.OperationTime);
                this.ViewProcessing.Update(this.OperationTime);
                this.ViewSqlProcessing.Update(this.OperationTime);
                this.TransformationProcessing.Update(this.OperationTime);
                this.TransformationSqlProcessing.Update(this.OperationTime);
                this.ReportProcessing.Update(this.OperationTime);
                this.ReportSqlProcessing.Update(this.OperationTime);
            }

            // Published only when the workflow category exists, also against OperationTime.
            if (WorkflowCategoryExists)
            {
                this.WorkflowProcessing.Update(this.OperationTime);
            }
        }

        /// <summary>
        /// Проверка существования категории. Потокобезопасно.
        /// </summary>
        /// <param name="categoryName">Имя категории.</param>
        /// <returns>Существует ли категория.</returns>
        private static bool IsCategoryExists(string categoryName)
        {
            // Stays false if the lookup throws.
            bool result = false;
            try
            {
                // Any exception from the category lookup is swallowed, and the category is treated
                // as absent.
                result = PerformanceCounterCategory.Exists(categoryName);
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// In dummy mode every caller gets FakeCounter.Instance rather than a counter bound to a
        /// category.
        /// </summary>
        private static ICounter CreateIntegerCounter(string category, string name, bool dummyMode)
        {
            if (!dummyMode)
            {
                return new IntegerCounter(category, name);
            }

            return FakeCounter.Instance;
        }

        /// <summary>
        /// Same choice as CreateIntegerCounter, but builds a TimeCounter.
        /// </summary>
        private static ICounter CreateTimeCounter(string category, string name, bool dummyMode)
        {
            if (!dummyMode)
            {
                return new TimeCounter(category, name);
            }

            return FakeCounter.Instance;
        }
    }
}

// Part of the SQL Server stand-in (see Program.cs): the TDS listener, written from the public MS-TDS
// specification. It speaks TDS 7.4 without encryption: PRELOGIN is answered with ENCRYPT_NOT_SUP, so
// the client must connect with Encrypt=false (SqlClient's default). LOGIN7 takes a SQL login (any user
// and password) to a database of the data folder; Windows authentication is refused, as an untrusted
// domain would be. SQL batches and RPC requests are logged and answered from CardDatabase (a batch as a
// call of SQLBatch with its text as the parameter Text); an RPC's output parameters come back as
// RETURNVALUE tokens in the types the client declared.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace CalleFen.Stubs.SqlServer
{
	public sealed class TdsServer : IDisposable
	{
		private readonly TcpListener listener;
		private readonly string dataFolder;
		private readonly string logFile;
		private readonly object logLock = new object();

		public TdsServer(IPAddress address, int port, string dataFolder, string logFile)
		{
			listener = new TcpListener(address, port);
			this.dataFolder = dataFolder;
			this.logFile = logFile;
		}

		public int Port
		{
			get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
		}

		public void Start()
		{
			listener.Start();
			new Thread(AcceptConnections) { IsBackground = true }.Start();
		}

		public void Dispose()
		{
			listener.Stop();
		}

		internal string DataFolder
		{
			get { return dataFolder; }
		}

		internal void Log(string text)
		{
			lock (logLock)
				File.AppendAllText(logFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff ", CultureInfo.InvariantCulture) + text + Environment.NewLine);
		}

		private void AcceptConnections()
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					return; // stopped
				}
				new Thread(() => new TdsSession(this, client).Run()) { IsBackground = true }.Start();
			}
		}
	}

	internal sealed class TdsSession
	{
		private const byte PacketSqlBatch = 0x01, PacketRpc = 0x03, PacketReply = 0x04, PacketAttention = 0x06,
			PacketLogin7 = 0x10, PacketPreLogin = 0x12;
		private const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;

		private static readonly string[] ProcIdNames = { null, "sp_cursor", "sp_cursoropen", "sp_cursorprepare",
			"sp_cursorexecute", "sp_cursorprepexec", "sp_cursorunprepare", "sp_cursorfetch", "sp_cursoroption",
			"sp_cursorclose", "sp_executesql", "sp_prepare", "sp_execute", "sp_prepexec", "sp_prepexecrpc", "sp_unprepare" };

		private readonly TdsServer server;
		private readonly TcpClient client;
		private readonly NetworkStream stream;
		private int packetSize = 4096;
		private CardDatabase database;
		private string session;

		public TdsSession(TdsServer server, TcpClient client)
		{
			this.server = server;
			this.client = client;
			stream = client.GetStream();
			session = client.Client.RemoteEndPoint.ToString();
		}

		public void Run()
		{
			try
			{
				byte type;
				byte[] message;
				while ((message = ReadMessage(out type)) != null)
				{
					switch (type)
					{
						case PacketPreLogin:
							Send(PreLoginResponse());
							break;
						case PacketLogin7:
							Send(Login(message));
							break;
						case PacketSqlBatch:
							Send(Batch(message));
							break;
						case PacketRpc:
							Send(Rpc(message));
							break;
						case PacketAttention:
							Send(new TokenWriter().Done(0xFD, DoneAttention, 0).ToArray());
							break;
						default:
							server.Log(session + " PACKET " + type + " (answered with an empty result)");
							Send(new TokenWriter().Done(0xFD, 0, 0).ToArray());
							break;
					}
				}
			}
			catch (IOException)
			{
			}
			catch (Exception ex)
			{
				server.Log(session + " ERROR " + ex);
			}
			finally
			{
				client.Close();
			}
		}

		#region Packets

		/// <summary>One message, joined from its packets; null when the client closed the connection.</summary>
		private byte[] ReadMessage(out byte type)
		{
			MemoryStream message = new MemoryStream();
			byte[] header = new byte[8];
			type = 0;
			while (true)
			{
				if (!ReadFully(header, 8))
					return null;
				type = header[0];
				int length = (header[2] << 8) | header[3];
				byte[] data = new byte[length - 8];
				if (!ReadFully(data, data.Length))
					return null;
				message.Write(data, 0, data.Length);
				if ((header[1] & 0x01) != 0)
					return message.ToArray();
			}
		}

		private bool ReadFully(byte[] buffer, int count)
		{
			int read = 0;
			while (read < count)
			{
				int n = stream.Read(buffer, read, count - read);
				if (n <= 0)
					return false;
				read += n;
			}
			return true;
		}

		private void Send(byte[] payload)
		{
			int chunk = packetSize - 8;
			byte packetId = 1;
			for (int offset = 0; offset == 0 || offset < payload.Length; offset += chunk)
			{
				int length = Math.Min(chunk, payload.Length - offset);
				bool last = offset + length >= payload.Length;
				byte[] packet = new byte[length + 8];
				packet[0] = PacketReply;
				packet[1] = (byte)(last ? 0x01 : 0x00);
				packet[2] = (byte)((length + 8) >> 8);
				packet[3] = (byte)(length + 8);
				packet[5] = 0x33;
				packet[6] = packetId++;
				Buffer.BlockCopy(payload, offset, packet, 8, length);
				stream.Write(packet, 0, packet.Length);
				if (last)
					break;
			}
			stream.Flush();
		}

		#endregion

		#region Login

		private byte[] PreLoginResponse()
		{
			// Options VERSION, ENCRYPTION (ENCRYPT_NOT_SUP), INSTOPT, THREADID, MARS; then the terminator.
			byte[][] values = { new byte[] { 11, 0, 0x08, 0x34, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
			MemoryStream response = new MemoryStream();
			int offset = values.Length * 5 + 1;
			for (int i = 0; i < values.Length; i++)
			{
				response.WriteByte((byte)i);
				response.WriteByte((byte)(offset >> 8));
				response.WriteByte((byte)offset);
				response.WriteByte(0);
				response.WriteByte((byte)values[i].Length);
				offset += values[i].Length;
			}
			response.WriteByte(0xFF);
			foreach (byte[] value in values)
				response.Write(value, 0, value.Length);
			return response.ToArray();
		}

		private byte[] Login(byte[] login)
		{
			int requestedSize = BitConverter.ToInt32(login, 8);
			bool integratedSecurity = (login[25] & 0x80) != 0;
			string host = LoginString(login, 36), user = LoginString(login, 40), app = LoginString(login, 48);
			string databaseName = LoginString(login, 68);
			if (databaseName.Length == 0)
				databaseName = "master";
			session = String.Format("[{0} {1}@{2} {3}]", client.Client.RemoteEndPoint, user, host, app);
			server.Log(String.Format("{0} LOGIN database={1}{2}", session, databaseName, integratedSecurity ? " (Windows authentication)" : ""));

			TokenWriter tokens = new TokenWriter();
			if (integratedSecurity)
			{
				tokens.Error(18452, 1, 14, "Login failed. The login is from an untrusted domain and cannot be used with Windows authentication.");
				return tokens.Done(0xFD, DoneError, 0).ToArray();
			}

			database = CardDatabase.Open(server.DataFolder, databaseName);
			if (database == null && !databaseName.Equals("master", StringComparison.OrdinalIgnoreCase))
			{
				tokens.Error(4060, 1, 11, String.Format("Cannot open database \"{0}\" requested by the login. The login failed.", databaseName));
				tokens.Error(18456, 1, 14, String.Format("Login failed for user '{0}'.", user));
				return tokens.Done(0xFD, DoneError, 0).ToArray();
			}

			if (requestedSize >= 512 && requestedSize <= 32767)
				packetSize = requestedSize;

			tokens.EnvChange(1, databaseName, "master");
			tokens.EnvChange(7, TokenWriter.Collation, new byte[0]);
			tokens.EnvChange(2, "us_english", "");
			tokens.LoginAck();
			tokens.EnvChange(4, packetSize.ToString(CultureInfo.InvariantCulture), "4096");
			return tokens.Done(0xFD, 0, 0).ToArray();
		}

		/// <summary>A UCS-2 string of LOGIN7, found by its offset/length pair at the given position.</summary>
		private static string LoginString(byte[] login, int position)
		{
			int offset = BitConverter.ToUInt16(login, position), length = BitConverter.ToUInt16(login, position + 2);
			return Encoding.Unicode.GetString(login, offset, length * 2);
		}

		#endregion

		#region Requests

		/// <summary>
		/// Logs a batch and answers it as a call of SQLBatch whose one parameter, Text, is the batch's text
		/// (procedures/SQLBatch.xml: the text compared whole, without its leading and trailing blanks).
		/// </summary>
		private byte[] Batch(byte[] message)
		{
			int start = BitConverter.ToInt32(message, 0); // ALL_HEADERS
			string text = Encoding.Unicode.GetString(message, start, message.Length - start);
			server.Log(session + " BATCH " + text);
			TokenWriter tokens = new TokenWriter();
			ProcedureAnswer answer = database != null ? database.Answer("SQLBatch", new[] { new RpcParameter { Name = "Text", Value = text.Trim() } }) : null;
			foreach (ResultSet result in answer != null ? answer.ResultSets : new List<ResultSet>())
			{
				tokens.ColMetadata(result.Columns);
				foreach (object[] row in result.Rows)
					tokens.Row(result.Columns, row);
				tokens.Done(0xFD, DoneCount | DoneMore, result.Rows.Count);
			}
			return tokens.Done(0xFD, 0, 0).ToArray();
		}

		private byte[] Rpc(byte[] message)
		{
			TokenWriter tokens = new TokenWriter();
			RequestReader reader = new RequestReader(message, BitConverter.ToInt32(message, 0));
			while (!reader.AtEnd)
			{
				int nameLength = reader.UShort();
				string name;
				if (nameLength == 0xFFFF)
				{
					int id = reader.UShort();
					name = id < ProcIdNames.Length ? ProcIdNames[id] : "proc " + id;
				}
				else
				{
					name = reader.Unicode(nameLength);
				}
				reader.UShort(); // option flags

				List<RpcParameter> parameters = new List<RpcParameter>();
				List<string> logged = new List<string>();
				while (!reader.AtEnd && reader.Peek() != 0x80 && reader.Peek() != 0xFF)
				{
					RpcParameter parameter = new RpcParameter();
					parameter.Name = reader.Unicode(reader.Byte()).TrimStart('@');
					parameter.Output = (reader.Byte() & 0x01) != 0; // status flags: fByRefValue
					if (!reader.TryValue(parameter))
					{
						logged.Add("@" + parameter.Name + "=(value of an unread type)");
						reader.Skip();
						break;
					}
					parameters.Add(parameter);
					logged.Add("@" + parameter.Name + "=" + (parameter.Value ?? "NULL") + (parameter.Output ? " OUTPUT" : ""));
				}
				server.Log(String.Format("{0} RPC {1} {2}", session, name, String.Join(", ", logged)));
				if (!reader.AtEnd)
					reader.Byte(); // batch separator

				string procedure = name.Split('.').Last().Trim('[', ']');
				ProcedureAnswer answer = new ProcedureAnswer();
				if (database != null)
				{
					ResultSet builtIn = database.Execute(procedure);
					if (builtIn != null)
						answer.ResultSets.Add(builtIn);
					else
						answer = database.Answer(procedure, parameters) ?? answer;
				}
				foreach (ResultSet result in answer.ResultSets)
				{
					tokens.ColMetadata(result.Columns);
					foreach (object[] row in result.Rows)
						tokens.Row(result.Columns, row);
					tokens.Done(0xFF, DoneCount | DoneMore, result.Rows.Count);
				}
				tokens.ReturnStatus(answer.ReturnValue);
				for (int i = 0; i < parameters.Count; i++)
				{
					if (parameters[i].Output)
					{
						string value;
						answer.Outputs.TryGetValue(parameters[i].Name, out value);
						tokens.ReturnValue(i, parameters[i], value);
					}
				}
				tokens.Done(0xFE, (ushort)(reader.AtEnd ? 0 : DoneMore), 0);
			}
			return tokens.ToArray();
		}

		#endregion
	}

	/// <summary>Reads the parameters of an RPC request, as far as it knows their types.</summary>
	internal sealed class RequestReader
	{
		private readonly byte[] data;
		private int pos;

		public RequestReader(byte[] data, int start)
		{
			this.data = data;
			pos = start;
		}

		public bool AtEnd
		{
			get { return pos >= data.Length; }
		}

		public byte Peek()
		{
			return data[pos];
		}

		public void Skip()
		{
			pos = data.Length;
		}

		public byte Byte()
		{
			return data[pos++];
		}

		public int UShort()
		{
			pos += 2;
			return BitConverter.ToUInt16(data, pos - 2);
		}

		private int Int()
		{
			pos += 4;
			return BitConverter.ToInt32(data, pos - 4);
		}

		public string Unicode(int chars)
		{
			pos += chars * 2;
			return Encoding.Unicode.GetString(data, pos - chars * 2, chars * 2);
		}

		/// <summary>
		/// Reads TYPE_INFO and the value after it into the parameter, the value shown as text; false for a
		/// type it does not read. It reads the types that SqlClient sends for the parameters of the
		/// project's calls: the integer, bit, float, money, decimal, date and time types, uniqueidentifier,
		/// and the (max) character and binary types.
		/// </summary>
		public bool TryValue(RpcParameter parameter)
		{
			int start = pos;
			byte type = Byte();
			parameter.Type = type;
			byte[] value;
			switch (type)
			{
				case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24: // INTN BITN FLTN MONEYN DATETIMN GUID
					parameter.MaxLength = Byte();
					parameter.TypeInfo = Slice(start, pos - start);
					value = Bytes(Byte());
					parameter.Value = value.Length == 0 ? null : Fixed(type, value);
					return true;
				case 0x6A: case 0x6C: // DECIMALN NUMERICN
					parameter.MaxLength = Byte();
					Byte(); // precision
					int scale = Byte();
					parameter.TypeInfo = Slice(start, pos - start);
					value = Bytes(Byte());
					parameter.Value = value.Length == 0 ? null : Decimal(value, scale);
					return true;
				case 0x28: // DATEN
					parameter.TypeInfo = Slice(start, pos - start);
					value = Bytes(Byte());
					parameter.Value = value.Length == 0 ? null : new DateTime(1, 1, 1).AddDays(value[0] | value[1] << 8 | value[2] << 16).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
					return true;
				case 0x29: case 0x2A: case 0x2B: // TIMEN DATETIME2N DATETIMEOFFSETN
					Byte(); // scale
					parameter.TypeInfo = Slice(start, pos - start);
					value = Bytes(Byte());
					parameter.Value = value.Length == 0 ? null : "0x" + BitConverter.ToString(value).Replace("-", "");
					return true;
				case 0xE7: case 0xEF: case 0xA7: case 0xAF: // NVARCHAR NCHAR BIGVARCHAR BIGCHAR
				case 0xA5: case 0xAD: // BIGVARBINARY BIGBINARY
					parameter.MaxLength = UShort();
					bool text = type != 0xA5 && type != 0xAD;
					if (text)
						pos += 5; // collation
					parameter.TypeInfo = Slice(start, pos - start);
					value = parameter.MaxLength == 0xFFFF ? Plp() : VarBytes();
					parameter.Value = value == null ? null : !text ? "0x" + BitConverter.ToString(value).Replace("-", "")
						: type == 0xE7 || type == 0xEF ? Encoding.Unicode.GetString(value) : Encoding.GetEncoding(1252).GetString(value);
					return true;
				default:
					return false;
			}
		}

		private byte[] Slice(int start, int length)
		{
			byte[] result = new byte[length];
			Buffer.BlockCopy(data, start, result, 0, length);
			return result;
		}

		private byte[] Bytes(int length)
		{
			pos += length;
			return Slice(pos - length, length);
		}

		/// <summary>A USHORTLEN value; null for NULL.</summary>
		private byte[] VarBytes()
		{
			int length = UShort();
			return length == 0xFFFF ? null : Bytes(length);
		}

		/// <summary>A partially length-prefixed value: its chunks joined; null for NULL.</summary>
		private byte[] Plp()
		{
			ulong total = BitConverter.ToUInt64(data, pos);
			pos += 8;
			if (total == UInt64.MaxValue)
				return null;
			MemoryStream value = new MemoryStream();
			int chunk;
			while ((chunk = Int()) != 0)
				value.Write(Bytes(chunk), 0, chunk);
			return value.ToArray();
		}

		private static string Fixed(byte type, byte[] value)
		{
			switch (type)
			{
				case 0x24:
					return new Guid(value).ToString();
				case 0x68:
					return value[0] != 0 ? "1" : "0";
				case 0x6D:
					return (value.Length == 4 ? BitConverter.ToSingle(value, 0) : BitConverter.ToDouble(value, 0)).ToString("R", CultureInfo.InvariantCulture);
				case 0x6E:
					long money = value.Length == 4 ? BitConverter.ToInt32(value, 0) : ((long)BitConverter.ToInt32(value, 0) << 32) | BitConverter.ToUInt32(value, 4);
					return (money / 10000m).ToString(CultureInfo.InvariantCulture);
				case 0x6F:
					DateTime day = new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(value, 0));
					DateTime time = value.Length == 4 ? day.AddMinutes(BitConverter.ToUInt16(value, 2)) : day.AddMilliseconds(BitConverter.ToUInt32(value, 4) * 10 / 3.0);
					return time.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
				default:
					long number = value.Length == 1 ? value[0] : value.Length == 2 ? BitConverter.ToInt16(value, 0) :
						value.Length == 4 ? BitConverter.ToInt32(value, 0) : BitConverter.ToInt64(value, 0);
					return number.ToString(CultureInfo.InvariantCulture);
			}
		}

		private static string Decimal(byte[] value, int scale)
		{
			byte[] magnitude = new byte[value.Length];
			Buffer.BlockCopy(value, 1, magnitude, 0, value.Length - 1);
			System.Numerics.BigInteger number = new System.Numerics.BigInteger(magnitude);
			string digits = number.ToString(CultureInfo.InvariantCulture).PadLeft(scale + 1, '0');
			string result = scale > 0 ? digits.Substring(0, digits.Length - scale) + "." + digits.Substring(digits.Length - scale) : digits;
			return value[0] == 0 ? "-" + result : result;
		}
	}

	/// <summary>Writes the tokens of a tabular result.</summary>
	internal sealed class TokenWriter
	{
		/// <summary>Latin1_General_CI_AS, LCID 1033: the collation of the server and of its text columns.</summary>
		public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

		private readonly MemoryStream buffer = new MemoryStream();

		public byte[] ToArray()
		{
			return buffer.ToArray();
		}

		private void Byte(int value)
		{
			buffer.WriteByte((byte)value);
		}

		private void Write(byte[] bytes)
		{
			buffer.Write(bytes, 0, bytes.Length);
		}

		private void UShort(int value)
		{
			Write(BitConverter.GetBytes((ushort)value));
		}

		private void BVarChar(string value)
		{
			Byte(value.Length);
			Write(Encoding.Unicode.GetBytes(value));
		}

		public TokenWriter Done(byte token, ushort status, long rowCount)
		{
			Byte(token);
			UShort(status);
			UShort(0);
			Write(BitConverter.GetBytes(rowCount));
			return this;
		}

		public void ReturnStatus(int value)
		{
			Byte(0x79);
			Write(BitConverter.GetBytes(value));
		}

		public void EnvChange(byte type, string newValue, string oldValue)
		{
			Byte(0xE3);
			UShort(3 + 2 * (newValue.Length + oldValue.Length));
			Byte(type);
			BVarChar(newValue);
			BVarChar(oldValue);
		}

		public void EnvChange(byte type, byte[] newValue, byte[] oldValue)
		{
			Byte(0xE3);
			UShort(3 + newValue.Length + oldValue.Length);
			Byte(type);
			Byte(newValue.Length);
			Write(newValue);
			Byte(oldValue.Length);
			Write(oldValue);
		}

		public void LoginAck()
		{
			const string name = "SqlServerStandIn";
			Byte(0xAD);
			UShort(1 + 4 + 1 + 2 * name.Length + 4);
			Byte(1); // SQL_TSQL
			Write(new byte[] { 0x74, 0x00, 0x00, 0x04 }); // TDS 7.4
			BVarChar(name);
			Write(new byte[] { 11, 0, 0x08, 0x34 }); // 11.0.2100
		}

		public void Error(int number, byte state, byte severity, string message)
		{
			const string serverName = "SqlServerStandIn";
			Byte(0xAA);
			UShort(4 + 1 + 1 + 2 + 2 * message.Length + 1 + 2 * serverName.Length + 1 + 4);
			Write(BitConverter.GetBytes(number));
			Byte(state);
			Byte(severity);
			UShort(message.Length);
			Write(Encoding.Unicode.GetBytes(message));
			BVarChar(serverName);
			BVarChar("");
			Write(BitConverter.GetBytes(1));
		}

		public void ColMetadata(Column[] columns)
		{
			Byte(0x81);
			UShort(columns.Length);
			foreach (Column column in columns)
			{
				Write(BitConverter.GetBytes(0)); // user type
				UShort(0x0001); // nullable
				switch (column.Type)
				{
					case ColumnType.Int:
						Byte(0x26);
						Byte(4);
						break;
					case ColumnType.Bit:
						Byte(0x68);
						Byte(1);
						break;
					case ColumnType.Guid:
						Byte(0x24);
						Byte(16);
						break;
					case ColumnType.TinyInt:
						Byte(0x26);
						Byte(1);
						break;
					case ColumnType.BigInt:
						Byte(0x26);
						Byte(8);
						break;
					case ColumnType.Float:
						Byte(0x6D);
						Byte(8);
						break;
					case ColumnType.DateTime:
						Byte(0x6F);
						Byte(8);
						break;
					case ColumnType.VarBinary:
						Byte(0xA5);
						UShort(0xFFFF);
						break;
					default:
						Byte(0xE7);
						UShort(0xFFFF);
						Write(Collation);
						break;
				}
				BVarChar(column.Name);
			}
		}

		public void Row(Column[] columns, object[] values)
		{
			Byte(0xD1);
			for (int i = 0; i < columns.Length; i++)
			{
				object value = values[i];
				switch (columns[i].Type)
				{
					case ColumnType.Int:
						Byte(value == null ? 0 : 4);
						if (value != null)
							Write(BitConverter.GetBytes((int)value));
						break;
					case ColumnType.Bit:
						Byte(value == null ? 0 : 1);
						if (value != null)
							Byte((bool)value ? 1 : 0);
						break;
					case ColumnType.Guid:
						Byte(value == null ? 0 : 16);
						if (value != null)
							Write(((Guid)value).ToByteArray());
						break;
					case ColumnType.TinyInt:
						Byte(value == null ? 0 : 1);
						if (value != null)
							Byte((byte)value);
						break;
					case ColumnType.BigInt:
						Byte(value == null ? 0 : 8);
						if (value != null)
							Write(BitConverter.GetBytes((long)value));
						break;
					case ColumnType.Float:
						Byte(value == null ? 0 : 8);
						if (value != null)
							Write(BitConverter.GetBytes((double)value));
						break;
					case ColumnType.DateTime:
						Byte(value == null ? 0 : 8);
						if (value != null)
							Write(DateTimeBytes((DateTime)value));
						break;
					case ColumnType.VarBinary:
						Plp((byte[])value);
						break;
					default:
						Plp(value == null ? null : Encoding.Unicode.GetBytes((string)value));
						break;
				}
			}
		}

		/// <summary>A partially length-prefixed value in one chunk; NULL for null.</summary>
		private void Plp(byte[] value)
		{
			if (value == null)
			{
				Write(BitConverter.GetBytes(UInt64.MaxValue));
				return;
			}
			Write(BitConverter.GetBytes((ulong)value.Length));
			if (value.Length > 0)
			{
				Write(BitConverter.GetBytes(value.Length));
				Write(value);
			}
			Write(BitConverter.GetBytes(0));
		}

		/// <summary>DATETIME: days since 1900-01-01 and three-hundredths of a second since midnight.</summary>
		private static byte[] DateTimeBytes(DateTime value)
		{
			byte[] bytes = new byte[8];
			Buffer.BlockCopy(BitConverter.GetBytes((int)(value.Date - new DateTime(1900, 1, 1)).TotalDays), 0, bytes, 0, 4);
			Buffer.BlockCopy(BitConverter.GetBytes((uint)Math.Round(value.TimeOfDay.TotalMilliseconds * 0.3)), 0, bytes, 4, 4);
			return bytes;
		}

		/// <summary>
		/// RETURNVALUE of an output parameter, in the type that the client declared for it; the value is
		/// text from the procedure file, or null for NULL.
		/// </summary>
		public void ReturnValue(int ordinal, RpcParameter parameter, string value)
		{
			Byte(0xAC);
			UShort(ordinal);
			BVarChar("@" + parameter.Name);
			Byte(0x01); // output parameter
			Write(BitConverter.GetBytes(0)); // user type
			UShort(0x0001); // nullable
			Write(parameter.TypeInfo);
			switch (parameter.Type)
			{
				case 0x24:
					Byte(value == null ? 0 : 16);
					if (value != null)
						Write(new Guid(value).ToByteArray());
					break;
				case 0x68:
					Byte(value == null ? 0 : 1);
					if (value != null)
						Byte(value == "1" || value.Equals("true", StringComparison.OrdinalIgnoreCase) ? 1 : 0);
					break;
				case 0x26:
					Byte(value == null ? 0 : parameter.MaxLength);
					if (value != null)
					{
						long number = Int64.Parse(value, CultureInfo.InvariantCulture);
						Write(BitConverter.GetBytes(number).Take(parameter.MaxLength).ToArray());
					}
					break;
				case 0x6D:
					Byte(value == null ? 0 : 8);
					if (value != null)
						Write(BitConverter.GetBytes(Double.Parse(value, CultureInfo.InvariantCulture)));
					break;
				case 0x6F:
					Byte(value == null ? 0 : 8);
					if (value != null)
						Write(DateTimeBytes(DateTime.Parse(value, CultureInfo.InvariantCulture)));
					break;
				case 0xE7: case 0xEF: case 0xA5: case 0xAD:
					byte[] bytes = value == null ? null : parameter.Type == 0xA5 || parameter.Type == 0xAD
						? Convert.FromBase64String(value) : Encoding.Unicode.GetBytes(value);
					if (parameter.MaxLength == 0xFFFF)
						Plp(bytes);
					else if (bytes == null)
						UShort(0xFFFF);
					else
					{
						UShort(bytes.Length);
						Write(bytes);
					}
					break;
				default:
					Byte(0); // NULL of a BYTELEN type
					break;
			}
		}
	}
}

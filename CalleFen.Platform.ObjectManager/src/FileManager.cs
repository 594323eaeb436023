using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

using CalleFen.Platform.StorageServer;

namespace CalleFen.Platform.ObjectManager
{
	/// <summary>
	/// The files of a session (FileCreate, FileExists, FileDelete, FileGetInfo).
	/// </summary>
	public sealed class FileManager
	{
		internal FileManager(UserSession session)
		{
			Session = session;
		}

		public UserSession Session { get; private set; }

		/// <summary>Creates an empty file of that name on the server.</summary>
		public FileData CreateFile(string name)
		{
			Guid fileId;
			Session.Server.FileCreate(Session.Id, name, out fileId);
			return new FileData(Session, fileId);
		}

		/// <summary>The file; its information is read when first used.</summary>
		public FileData GetFile(Guid fileId)
		{
			return new FileData(Session, fileId);
		}

		public bool FileExists(Guid fileId)
		{
			bool exists;
			Session.Server.FileExists(Session.Id, fileId, out exists);
			return exists;
		}

		public void DeleteFile(Guid fileId)
		{
			Session.Server.FileDelete(Session.Id, fileId);
		}
	}

	/// <summary>
	/// A file of the storage server: its information (FileGetInfo, FileSetInfo) and its content, read
	/// and written block by block through a file handle (FileOpen, FileRead, FileWrite, FileClose).
	/// </summary>
	public sealed class FileData
	{
		private static readonly XmlSerializer InfoSerializer = new XmlSerializer(typeof(CalleFen.Platform.Xml.Schemas.FileInfo));

		private XmlElement info;

		internal FileData(UserSession session, Guid id)
		{
			Session = session;
			Id = id;
		}

		public Guid Id { get; private set; }

		public UserSession Session { get; private set; }

		/// <summary>The file name, extension included.</summary>
		public string Name
		{
			get
			{
				string name = ServerXml.Value(Info, "Name") ?? String.Empty;
				string extension = ServerXml.Value(Info, "Ext") ?? String.Empty;
				return name.EndsWith(extension, StringComparison.OrdinalIgnoreCase) ? name : name + extension;
			}
			set { SetInfo(new CalleFen.Platform.Xml.Schemas.FileInfo { Name = value }); }
		}

		public string Extension
		{
			get { return ServerXml.Value(Info, "Ext") ?? String.Empty; }
		}

		public long LongSize
		{
			get
			{
				string size = ServerXml.Value(Info, "Size");
				return String.IsNullOrEmpty(size) ? 0 : Int64.Parse(size, CultureInfo.InvariantCulture);
			}
		}

		public int Size
		{
			get { return (int)LongSize; }
		}

		public DateTime CreateDate
		{
			get { return GetDate("CreationDateTime"); }
		}

		public DateTime ChangeDate
		{
			get { return GetDate("ChangeDateTime"); }
		}

		/// <summary>The card that owns the file; its access rules are the file's.</summary>
		public Guid OwnerCardId
		{
			get { return ServerXml.GuidValue(Info, "OwnerCardID"); }
			set { SetInfo(new CalleFen.Platform.Xml.Schemas.FileInfo { OwnerCardID = ServerXml.GuidText(value) }); }
		}

		/// <summary>A copy of the file made by the server (FileCopy).</summary>
		public FileData Copy()
		{
			Guid newId;
			Session.Server.FileCopy(Session.Id, Id, out newId);
			return new FileData(Session, newId);
		}

		/// <summary>Whether the session's user has the rights of the mask on the file (SecurityCheckAccess).</summary>
		public bool AccessCheck(int accessMask)
		{
			return Session.AccessManager.AccessCheck(CalleFen.Platform.Security.AccessControl.SecureObjectType.File, Id, Guid.Empty, accessMask);
		}

		/// <summary>The whole content of the file: its blocks, read until the file's size or an empty block.</summary>
		public Stream OpenReadStream()
		{
			long size = LongSize;
			Guid handle;
			Session.Server.FileOpen(Session.Id, Id, false, out handle);
			MemoryStream content = new MemoryStream();
			try
			{
				while (content.Length < size)
				{
					bool compressed;
					byte[] block;
					Session.Server.FileRead(Session.Id, handle, out compressed, out block);
					block = ServerXml.Decompress(block, compressed);
					if (block.Length == 0)
						break;
					content.Write(block, 0, block.Length);
				}
			}
			finally
			{
				Session.Server.FileClose(Session.Id, handle, false);
			}
			content.Position = 0;
			return content;
		}

		/// <summary>A stream whose content replaces the file's when the stream is closed.</summary>
		public Stream OpenWriteStream()
		{
			return new WriteStream(this);
		}

		/// <summary>Writes the file's content to a file on disk.</summary>
		public void Download(string path)
		{
			using (Stream content = OpenReadStream())
			using (FileStream file = File.Create(path))
				content.CopyTo(file);
		}

		/// <summary>Replaces the file's content with a file on disk.</summary>
		public void Upload(string path)
		{
			Write(File.ReadAllBytes(path));
		}

		public override string ToString()
		{
			return Name;
		}

		private XmlElement Info
		{
			get
			{
				if (info == null)
				{
					string xml;
					Session.Server.FileGetInfo(Session.Id, Id, out xml);
					info = ServerXml.Rows(xml).FirstOrDefault() ?? new XmlDocument().CreateElement("row");
				}
				return info;
			}
		}

		private DateTime GetDate(string name)
		{
			string text = ServerXml.Value(Info, name);
			return String.IsNullOrEmpty(text) ? DateTime.MinValue : DateTime.Parse(text, CultureInfo.InvariantCulture);
		}

		private void SetInfo(CalleFen.Platform.Xml.Schemas.FileInfo fileInfo)
		{
			using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
			{
				InfoSerializer.Serialize(writer, fileInfo);
				Session.Server.FileSetInfo(Session.Id, Id, writer.ToString());
			}
			info = null;
		}

		/// <summary>Writes the content in blocks of the session's file block size, then commits it.</summary>
		private void Write(byte[] content)
		{
			int blockSize = 64 * 1024;
			if (Session.Properties.Contains("FileBlockSize"))
				blockSize = Convert.ToInt32(Session.Properties["FileBlockSize"].Value, CultureInfo.InvariantCulture) * 1024;

			Guid handle;
			Session.Server.FileOpen(Session.Id, Id, true, out handle);
			bool committed = false;
			try
			{
				for (int offset = 0; offset < content.Length; offset += blockSize)
				{
					byte[] block = new byte[Math.Min(blockSize, content.Length - offset)];
					Buffer.BlockCopy(content, offset, block, 0, block.Length);
					Session.Server.FileWrite(Session.Id, handle, false, block);
				}
				Session.Server.FileClose(Session.Id, handle, true);
				committed = true;
			}
			finally
			{
				if (!committed)
					Session.Server.FileClose(Session.Id, handle, false);
			}
			info = null;
		}

		private sealed class WriteStream : MemoryStream
		{
			private FileData file;

			public WriteStream(FileData file)
			{
				this.file = file;
			}

			protected override void Dispose(bool disposing)
			{
				if (disposing && file != null)
				{
					FileData target = file;
					file = null;
					target.Write(ToArray());
				}
				base.Dispose(disposing);
			}
		}
	}
}

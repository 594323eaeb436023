using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CalleFen.Platform.ObjectManager.SystemCards
{
	/// <summary>
	/// A versioned file card: a file kept in versions. Section MainInfo holds the card's name, its
	/// current version (CurrentID, CurrentVersion) and its check-out (CheckedOut, CheckoutUser,
	/// CheckoutPath, CheckoutDate, CheckinDate); section Versions is the version tree (FileID,
	/// AuthorID, Version: the version's level, 1 at the top; VersionNumber: its number among its
	/// siblings; Encrypted), with each version's comments in its subsection Comments, and the
	/// card's own comments in section CardComments (Comment, AuthorID, CreationDate). Each
	/// version's content is a file of the storage server owned by the card.
	/// </summary>
	public sealed class VersionedFileCard : SystemCard
	{
		internal VersionedFileCard(CardData cardData)
			: base(cardData)
		{
		}

		private RowData Main
		{
			get { return MainRow(SystemCardIds.VersionedFileCard.MainInfo); }
		}

		private SectionData VersionRows
		{
			get { return CardData.Sections[SystemCardIds.VersionedFileCard.Versions]; }
		}

		public string Name
		{
			get { return RowValues.String(Main, "Name"); }
			set { Main.SetString("Name", value); }
		}

		/// <summary>The current version; null while the card has none.</summary>
		public FileVersion CurrentVersion
		{
			get
			{
				Guid current = RowValues.Guid(Main, "CurrentID");
				return VersionRows.RowExists(current) ? new FileVersion(this, VersionRows.GetRow(current)) : null;
			}
		}

		/// <summary>Every version, those under other versions included.</summary>
		public FileVersionCollection Versions
		{
			get { return new FileVersionCollection(this, VersionRows.GetAllRows()); }
		}

		public FileCommentCollection Comments
		{
			get { return new FileCommentCollection(CardData.Sections[SystemCardIds.VersionedFileCard.CardComments].Rows); }
		}

		public bool CheckedOut
		{
			get { return RowValues.Boolean(Main, "CheckedOut"); }
		}

		/// <summary>The employee who checked the file out.</summary>
		public Guid CheckoutUser
		{
			get { return RowValues.Guid(Main, "CheckoutUser"); }
		}

		/// <summary>Where the checked-out copy is.</summary>
		public string CheckoutPath
		{
			get { return RowValues.String(Main, "CheckoutPath"); }
		}

		public DateTime CheckoutDate
		{
			get { return RowValues.DateTime(Main, "CheckoutDate"); }
		}

		/// <summary>When the last version was checked in.</summary>
		public DateTime CheckinDate
		{
			get { return RowValues.DateTime(Main, "CheckinDate"); }
		}

		/// <summary>The version of that id; null when the card has no such version.</summary>
		public FileVersion GetVersion(Guid versionId)
		{
			return VersionRows.RowExists(versionId) ? new FileVersion(this, VersionRows.GetRow(versionId)) : null;
		}

		/// <summary>
		/// Makes the card's first version from a file on disk, by <paramref name="authorId"/>; with
		/// <paramref name="checkOut"/> the author keeps it checked out there, with
		/// <paramref name="deleteFile"/> the file on disk is deleted.
		/// </summary>
		public void Initialize(string filePath, Guid authorId, bool checkOut, bool deleteFile)
		{
			if (VersionRows.GetAllRows().Count > 0)
				throw new InvalidOperationException("The versioned file card has its versions already.");
			FileData file = Upload(filePath);
			Update(() =>
			{
				Name = Path.GetFileName(filePath);
				AddVersion(file, 1, authorId);
			});
			if (checkOut)
				CheckOut(filePath, authorId, false, false);
			if (deleteFile)
				File.Delete(filePath);
		}

		/// <summary>
		/// Checks the file out to <paramref name="filePath"/> for <paramref name="userId"/>: the card
		/// is locked (<paramref name="permanently"/>: a check-out lock, which outlives the session),
		/// and with <paramref name="download"/> the current version is written there.
		/// </summary>
		public void CheckOut(string filePath, Guid userId, bool download, bool permanently)
		{
			if (filePath == null)
				throw new ArgumentNullException("filePath");
			if (CheckedOut)
				throw new InvalidOperationException("The file is checked out already.");
			if (download)
				CurrentVersion.Download(filePath);
			CardData.PlaceLock(permanently);
			Update(() =>
			{
				RowData main = Main;
				main.SetBoolean("CheckedOut", true);
				RowValues.SetGuid(main, "CheckoutUser", userId);
				main.SetString("CheckoutPath", filePath);
				main.SetDateTime("CheckoutDate", DateTime.Now);
			});
		}

		/// <summary>Ends the check-out without a new version.</summary>
		public void UndoCheckout()
		{
			Update(ClearCheckout);
			CardData.RemoveLock();
		}

		/// <summary>
		/// Makes a file on disk the new current version, at <paramref name="level"/> (1: a new
		/// version at the top; n: a version under the current version's version of level n - 1, at
		/// most one level below the current version), by the user who checked the file out.
		/// Unless <paramref name="keepCheckedOut"/>, the check-out ends; with
		/// <paramref name="deleteFile"/> the file on disk is deleted.
		/// </summary>
		public FileVersion CheckIn(string filePath, int level, bool keepCheckedOut, bool deleteFile)
		{
			if (filePath == null)
				throw new ArgumentNullException("filePath");
			FileData file = Upload(filePath);
			bool checkedOut = CheckedOut;
			FileVersion version = null;
			Update(() =>
			{
				version = AddVersion(file, level, CheckoutUser);
				Main.SetDateTime("CheckinDate", DateTime.Now);
				if (!keepCheckedOut)
					ClearCheckout();
			});
			if (!keepCheckedOut && checkedOut)
				CardData.RemoveLock();
			if (deleteFile)
				File.Delete(filePath);
			return version;
		}

		/// <summary>Deletes a version that is not the current one, with the versions under it and their files.</summary>
		public void DeleteVersion(Guid versionId)
		{
			FileVersion version = GetVersion(versionId);
			if (version == null)
				throw new ArgumentOutOfRangeException("versionId");
			if (VersionRows.GetAllRows().Any(r => r.Id == RowValues.Guid(Main, "CurrentID") && IsUnder(r, versionId)))
				throw new InvalidOperationException("The current version is not deleted.");
			List<Guid> files = VersionRows.GetAllRows().Where(r => IsUnder(r, versionId)).Select(r => RowValues.Guid(r, "FileID")).ToList();
			VersionRows.DeleteRow(versionId);
			foreach (Guid file in files.Where(f => f != Guid.Empty))
				Session.FileManager.DeleteFile(file);
		}

		/// <summary>Saves the changes kept in update now; the card stays in update.</summary>
		public void UpdateNow()
		{
			Session.CardManager.BatchUpdate(new[] { Id });
		}

		internal void MakeCurrent(FileVersion version)
		{
			RowData main = Main;
			main.SetGuid("CurrentID", version.VersionId);
			main.SetString("CurrentVersion", version.VersionString);
		}

		private void ClearCheckout()
		{
			RowData main = Main;
			main.SetBoolean("CheckedOut", false);
			main.SetGuid("CheckoutUser", null);
			main.SetString("CheckoutPath", null);
			main.SetDateTime("CheckoutDate", null);
		}

		/// <summary>A new file of the card with the content of a file on disk.</summary>
		private FileData Upload(string filePath)
		{
			FileOperation operation = CalleFen.Platform.Files.FilesManager.Start(Session, Id, filePath);
			FileData file = null;
			try
			{
				file = Session.FileManager.CreateFile(Path.GetFileName(filePath));
				file.OwnerCardId = Id;
				file.Upload(filePath);
			}
			catch
			{
				operation.End(false);
				throw;
			}
			// A transfer cancelled while it ran leaves no file behind.
			if (!operation.End(true))
			{
				Session.FileManager.DeleteFile(file.Id);
				throw new OperationCanceledException();
			}
			return file;
		}

		/// <summary>Adds the file as a new version at the level and makes it current.</summary>
		private FileVersion AddVersion(FileData file, int level, Guid authorId)
		{
			// The parent is the current version's version of level - 1 (none at level 1).
			FileVersion current = CurrentVersion;
			List<RowData> path = new List<RowData>();
			for (RowData row = current == null ? null : current.Row; row != null; row = row.ParentRow)
				path.Insert(0, row);
			level = Math.Max(1, Math.Min(level, path.Count + 1));
			RowData parent = level > 1 ? path[level - 2] : null;

			RowDataCollection siblings = parent == null ? VersionRows.Rows : parent.ChildRows;
			int number = siblings.Select(r => RowValues.Int32(r, "VersionNumber")).DefaultIfEmpty(0).Max() + 1;
			RowData versionRow = siblings.AddNew();
			versionRow.SetGuid("FileID", file.Id);
			RowValues.SetGuid(versionRow, "AuthorID", authorId);
			versionRow.SetInt32("Version", level);
			versionRow.SetInt32("VersionNumber", number);

			FileVersion version = new FileVersion(this, versionRow);
			MakeCurrent(version);
			return version;
		}

		private static bool IsUnder(RowData row, Guid versionId)
		{
			for (; row != null; row = row.ParentRow)
			{
				if (row.Id == versionId)
					return true;
			}
			return false;
		}
	}

	/// <summary>
	/// A version of a versioned file: its number (e.g. "2.1"), level, author, file and comments,
	/// and the versions under it.
	/// </summary>
	public sealed class FileVersion
	{
		private readonly VersionedFileCard card;
		private FileData file;

		internal FileVersion(VersionedFileCard card, RowData row)
		{
			this.card = card;
			Row = row;
		}

		internal RowData Row { get; private set; }

		public Guid VersionId
		{
			get { return Row.Id; }
		}

		public Guid Id
		{
			get { return Row.Id; }
		}

		/// <summary>The version's level: 1 at the top of the version tree.</summary>
		public int Level
		{
			get { return RowValues.Int32(Row, "Version"); }
		}

		/// <summary>The numbers of the version and the versions above it, e.g. "2.1".</summary>
		public string VersionString
		{
			get
			{
				List<string> numbers = new List<string>();
				for (RowData row = Row; row != null; row = row.ParentRow)
					numbers.Insert(0, RowValues.Text(RowValues.Int32(row, "VersionNumber")));
				return String.Join(".", numbers);
			}
		}

		public Guid AuthorId
		{
			get { return RowValues.Guid(Row, "AuthorID"); }
		}

		public bool Encrypted
		{
			get { return RowValues.Boolean(Row, "Encrypted"); }
		}

		/// <summary>The name of the version's file.</summary>
		public string Name
		{
			get { return File.Name; }
			set { File.Name = value; }
		}

		public long LongSize
		{
			get { return File.LongSize; }
		}

		public DateTime ChangeDate
		{
			get { return File.ChangeDate; }
		}

		public FileCommentCollection Comments
		{
			get { return new FileCommentCollection(Row.ChildSections[SystemCardIds.VersionedFileCard.Comments].Rows); }
		}

		/// <summary>The versions right under this one.</summary>
		public FileVersionCollection Versions
		{
			get { return new FileVersionCollection(card, Row.ChildRows); }
		}

		/// <summary>Writes the version's content to a file on disk.</summary>
		public void Download(string filePath)
		{
			File.Download(filePath);
		}

		/// <summary>Makes this version the card's current version.</summary>
		public void MakeCurrent()
		{
			card.MakeCurrent(this);
		}

		public override string ToString()
		{
			return VersionString;
		}

		private FileData File
		{
			get { return file ?? (file = card.Session.FileManager.GetFile(RowValues.Guid(Row, "FileID"))); }
		}
	}

	public sealed class FileVersionCollection : IEnumerable<FileVersion>
	{
		private readonly VersionedFileCard card;
		private readonly IEnumerable<RowData> rows;

		internal FileVersionCollection(VersionedFileCard card, IEnumerable<RowData> rows)
		{
			this.card = card;
			this.rows = rows;
		}

		public int Count
		{
			get { return rows.Count(); }
		}

		public bool Contains(Guid versionId)
		{
			return rows.Any(r => r.Id == versionId);
		}

		public IEnumerator<FileVersion> GetEnumerator()
		{
			return rows.Select(r => new FileVersion(card, r)).ToList().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	/// <summary>A comment of a versioned file or of one of its versions.</summary>
	public sealed class FileComment
	{
		private readonly RowData row;

		internal FileComment(RowData row)
		{
			this.row = row;
		}

		public Guid Id
		{
			get { return row.Id; }
		}

		public string Comment
		{
			get { return RowValues.String(row, "Comment"); }
			set { row.SetString("Comment", value); }
		}

		/// <summary>The employee who wrote it.</summary>
		public Guid AuthorId
		{
			get { return RowValues.Guid(row, "AuthorID"); }
		}

		public DateTime CreationDate
		{
			get { return RowValues.DateTime(row, "CreationDate"); }
		}

		public override string ToString()
		{
			return Comment;
		}
	}

	public sealed class FileCommentCollection : IEnumerable<FileComment>
	{
		private readonly RowDataCollection rows;

		internal FileCommentCollection(RowDataCollection rows)
		{
			this.rows = rows;
		}

		public int Count
		{
			get { return rows.Count; }
		}

		public FileComment AddNew(string comment, Guid authorId)
		{
			RowData row = rows.AddNew();
			row.SetString("Comment", comment);
			RowValues.SetGuid(row, "AuthorID", authorId);
			row.SetDateTime("CreationDate", DateTime.Now);
			return new FileComment(row);
		}

		public void Remove(Guid commentId)
		{
			rows.Remove(commentId);
		}

		public IEnumerator<FileComment> GetEnumerator()
		{
			return rows.Select(r => new FileComment(r)).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}

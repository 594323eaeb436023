/*
 * Names the stored procedures by string, grouped into nested static classes by the object each
 * works on. The full nesting path matters: Row, Section and View each exist twice, once directly
 * under StoredProcs with dvsp_ procedures and once under Sys with dvsys_ procedures. Many
 * single-object procedures have a _group twin for a set of objects. Member names do not always
 * match the procedure name, so search by the string value when tracing into the database.
 */
using System.Collections.Generic;

namespace CalleFen.Platform.StorageServer.Constants
{
	internal static class StoredProcs
	{
		/// <summary>
		/// sp_executesql is the SQL Server system procedure that runs a parameterized dynamic
		/// statement; it carries neither the dvsp_ nor the dvsys_ prefix.
		/// </summary>
		public const string ExecutSql = "sp_executesql";

		/// <summary>
		/// Row data procedures with the dvsp_ prefix; this is not Sys.Row, which holds only the
		/// existence check and child card list.
		/// </summary>
		public static class Row
		{
			public const string Create			= "dvsp_row_create";
			public const string Copy			= "dvsp_row_copy";
			/// <summary>
			/// CheckDelete and Delete are separate procedures, not one procedure with a check mode.
			/// </summary>
			public const string CheckDelete		= "dvsp_row_check_delete";
			public const string Delete			= "dvsp_row_delete";
			public const string GetData			= "dvsp_row_get_data";
			public const string GetInfo			= "dvsp_row_get_info";
			public const string GetHierarchy	= "dvsp_row_get_hierarchy";
			public const string Move			= "dvsp_row_move";
			public const string SetData			= "dvsp_row_set_data";
		}

		/// <summary>
		/// Section procedures that return rows of a section, either their data or their SDIDs;
		/// Sys.Section holds the section info procedures.
		/// </summary>
		public static class Section
		{
			public const string GetData			= "dvsp_section_get_rows_data";
			public const string GetRowsSDIDs	= "dvsp_section_get_rows_sdids";
		}

		/// <summary>
		/// System procedures; every name under Sys starts with dvsys_ except Report.GetData.
		/// </summary>
		public static class Sys
		{
			public static class AccessCache
			{
				public const string Open			= "dvsys_access_cache_open";
				public const string Close			= "dvsys_access_cache_close";
				public const string Store			= "dvsys_access_cache_store";
				public const string Update			= "dvsys_access_cache_update";
			}
			/// <summary>
			/// GetDataType maps to dvsys_binary_get_type, not a name ending in get_data_type.
			/// </summary>
			public static class Binary
			{
				public const string Create			= "dvsys_binary_create";
				public const string CreateStream    = "dvsys_binary_create_stream";
				public const string ReadData		= "dvsys_binary_read_data";
				public const string WriteData		= "dvsys_binary_write_data";
				public const string GetPath			= "dvsys_binary_get_path";
				public const string GetDataType		= "dvsys_binary_get_type";
				public const string SetDbStorage	= "dvsys_binary_set_db_storage";
                public const string GetStreamTranContext = "dvsys_binary_get_stream_tran_context";
			}
			/// <summary>
			/// Card procedures; some member names differ from their procedure, such as FetchType
			/// for dvsys_card_get_type and SetChanged for dvsys_card_changed.
			/// </summary>
			public static class Card
			{
				public const string AddToTopicChain		= "dvsys_card_add_to_topic_chain";
				public const string Copy				= "dvsys_card_copy";
				public const string CopyGroup			= "dvsys_card_copy_group";
				public const string GetState			= "dvsys_card_get_state";
				public const string GetStateGroup		= "dvsys_card_get_state_group";
				public const string GetChildCards		= "dvsys_card_get_child_cards";
				public const string GetChildCardsGroup	= "dvsys_card_get_child_cards_group";
				public const string GetChildCardSDIDs	= "dvsys_card_get_child_card_sdids";
				public const string GetTypeChildCardSDIDs = "dvsys_card_get_type_child_card_sdids";
				public const string GetChildFiles		= "dvsys_card_get_child_files";
				public const string GetChildFilesGroup	= "dvsys_card_get_child_files_group";
				public const string PurgeDeleted		= "dvsys_card_purge_deleted";
				public const string GetInfo				= "dvsys_card_get_info";
				public const string GetRowID			= "dvsys_card_get_rowid";
				public const string FetchType			= "dvsys_card_get_type";
				public const string SetInfo				= "dvsys_card_set_info";
				public const string SetReadStatus		= "dvsys_card_set_read_status";
				public const string SetArchiveState		= "dvsys_card_set_archive_state";
				public const string SetArchiveStateGroup = "dvsys_card_set_archive_state_group";
				public const string Create				= "dvsys_card_create";
				public const string Delete				= "dvsys_card_delete";
				public const string DeleteGroup			= "dvsys_card_delete_group";
                public const string Restore             = "dvsys_card_restore";
				public const string RestoreGroup		= "dvsys_card_restore_group";
				public const string ArchiveGroup		= "dvsys_card_archive_group";
				public const string DearchiveGroup		= "dvsys_card_dearchive_group";
				public const string GetPathGroup		= "dvsys_card_get_path_group";
				public const string SetChanged			= "dvsys_card_changed";
				public const string SetChangedGroup		= "dvsys_card_changed_group";
				public const string SetPendingOperation	= "dvsys_card_set_pending_operation";
			}
			public static class CardType
			{
				public const string GetInfo				= "dvsys_cardtype_get_info";
				public const string List				= "dvsys_cardtype_list";
				public const string ListCards			= "dvsys_cardtype_list_cards";
				public const string SetCustomOptions	= "dvsys_cardtype_set_custom_options";
			}
			/// <summary>
			/// GetInfo maps to dvsys_crypto_getinfo, with no underscore between get and info,
			/// unlike every other GetInfo in this class.
			/// </summary>
			public static class Crypto
			{
				public const string Add					= "dvsys_crypto_add";
				public const string Read				= "dvsys_crypto_read";
				public const string ReadByID			= "dvsys_crypto_read_by_id";
				public const string Delete				= "dvsys_crypto_delete";
				public const string DeleteByID			= "dvsys_crypto_delete_by_id";
				public const string List				= "dvsys_crypto_list";
				public const string GetInfo				= "dvsys_crypto_getinfo";
			}
			/// <summary>
			/// Cursor procedure names put the noun before the verb: CreateStatic is
			/// dvsys_cursor_static_create and WritePage is dvsys_cursor_page_write.
			/// </summary>
			public static class Cursor
			{
				public const string CreateStatic		= "dvsys_cursor_static_create";
				public const string CreateFile			= "dvsys_cursor_file_create";
				public const string WritePage			= "dvsys_cursor_page_write";
				public const string ReadPage			= "dvsys_cursor_page_read";
				public const string GetInfo				= "dvsys_cursor_get_info";
				public const string GetFileInfo			= "dvsys_cursor_file_get_info";
				public const string SetInfo				= "dvsys_cursor_set_info";
				public const string Delete				= "dvsys_cursor_delete";
				public const string GetList				= "dvsys_cursor_get_list";
			}
			public static class File
			{
				public const string Create				= "dvsys_file_create";
				public const string Copy				= "dvsys_file_copy";
				public const string Delete				= "dvsys_file_delete";
				public const string Exists				= "dvsys_file_exists";
				public const string Replace				= "dvsys_file_replace";
				public const string GetInfo				= "dvsys_file_get_info";
				public const string GetInfoGroup		= "dvsys_file_get_info_group";
				public const string SetInfo				= "dvsys_file_set_info";
				public const string SetInfoGroup		= "dvsys_file_set_info_group";
				public const string SetData				= "dvsys_file_set_data";
				public const string ClearData			= "dvsys_file_clear_data";
				public const string ArchiveGroup		= "dvsys_file_archive_group";
				public const string DearchiveGroup		= "dvsys_file_dearchive_group";
				public const string TakeOffLineGroup	= "dvsys_file_takeoffline_group";
				public const string SetPendingOperation = "dvsys_file_set_pending_operation";
			}
			/// <summary>
			/// GetPath maps to dvsys_folder_get_full_path and MarkAll to
			/// dvsys_folder_mark_all_read.
			/// </summary>
			public static class Folder
			{
				public const string Copy				= "dvsys_folder_copy";
				public const string CopyEx				= "dvsys_folder_copy_ex";
                public const string GetChildSDIDs       = "dvsys_folder_get_child_sdids";
				public const string GetUnreadCount		= "dvsys_folder_get_unread_count";
                public const string FindHardLink        = "dvsys_folder_find_hardlink";
				public const string FindShortcuts		= "dvsys_folder_find_shortcuts";
				public const string Delete				= "dvsys_folder_delete";
                public const string GetPath				= "dvsys_folder_get_full_path";
				public const string MakeHardLink		= "dvsys_folder_make_hardlink";
				public const string MarkAll				= "dvsys_folder_mark_all_read";
				public const string GetItemsToPurge		= "dvsys_folder_get_items_to_purge";
			}
			public static class Global
			{
				public const string GetInfo				= "dvsys_global_get_info";
				public const string SetInfo	    		= "dvsys_global_set_info";
				public const string GetServerInfo		= "dvsys_global_get_server_info";
				public const string GetPrivilegedUsers	= "dvsys_global_get_privileged_users";
			}
			public static class Lib
			{
				public const string List				= "dvsys_lib_list";
				public const string GetInfo				= "dvsys_lib_get_info";
				public const string GetInfoInstall		= "dvsys_lib_get_info_install";
			}
			/// <summary>
			/// Three member names differ from their procedure: GetLinkCount is
			/// dvsys_link_get_count, GetLinksXML is dvsys_link_get_xml and GetChildCards is
			/// dvsys_link_get_row_child_cards.
			/// </summary>
			public static class Link
			{
				public const string Create				= "dvsys_link_create";
				public const string Delete				= "dvsys_link_delete";
				public const string Clear				= "dvsys_link_clear";
				public const string GetValue			= "dvsys_link_get_value";
				public const string GetLinkCount		= "dvsys_link_get_count";
				public const string GetLinkCountGroup	= "dvsys_link_get_count_group";
				public const string CheckCycle			= "dvsys_link_check_cycle";
				public const string GetLinksXML			= "dvsys_link_get_xml";
				public const string GetChildCards		= "dvsys_link_get_row_child_cards";
				public const string GetParent			= "dvsys_link_get_parent";
			}
			/// <summary>
			/// Place and Remove map to names ending in _lock, and GetLockedObjects to
			/// dvsys_lock_get_objects; Place and Remove each have a _group twin.
			/// </summary>
			public static class Lock
			{
				public const string GetStatus			= "dvsys_lock_get_status";
				public const string GetLockedObjects	= "dvsys_lock_get_objects";
				public const string Place				= "dvsys_lock_place_lock";
				public const string PlaceGroup			= "dvsys_lock_place_lock_group";
				public const string Remove				= "dvsys_lock_remove_lock";
				public const string RemoveGroup			= "dvsys_lock_remove_lock_group";
			}
			public static class Log
			{
				public const string Clear				= "dvsys_log_clear";
				public const string ClearMessages		= "dvsys_log_clear_messages";
				public const string GetDisabledOperations = "dvsys_log_get_disabled_operations";
				public const string GetApplicationMessageDetails = "dvsys_log_application_get_message_details";
				public const string WriteMessage		= "dvsys_log_write_message";
				public const string WriteMessageGroup	= "dvsys_log_write_message_group";
				public const string WriteApplicationMessage	= "dvsys_log_application_write_message";
				public const string WriteSecurityMessage		= "dvsys_log_security_write_message";
			}
			/// <summary>
			/// Allocate and release come in singular and plural pairs; ReleaseNumberByID maps to
			/// dvsys_num_release_number_id.
			/// </summary>
			public static class Numerator
			{
				public const string AllocateNumber		= "dvsys_num_allocate_number";
				public const string AllocateNumbers		= "dvsys_num_allocate_numbers";
				public const string GetFirstFree		= "dvsys_num_get_first_free";
				public const string GetMaxFree			= "dvsys_num_get_max_free";
				public const string GetNumberID			= "dvsys_num_get_number_id";
				public const string GetNumberByID		= "dvsys_num_get_number_by_id";
				public const string GetNumberStatus		= "dvsys_num_get_number_status";
				public const string GetNumbersStatus	= "dvsys_num_get_numbers_status";
				public const string ReleaseNumber		= "dvsys_num_release_number";
				public const string ReleaseNumberByID	= "dvsys_num_release_number_id";
				public const string ReleaseNumbers		= "dvsys_num_release_numbers";
				public const string ChangeLeftBound		= "dvsys_num_change_left_bound";
				public const string ChangeRightBound	= "dvsys_num_change_right_bound";
			}
			/// <summary>
			/// GetData is dvreport_get_data, the one procedure under Sys without the dvsys_ prefix.
			/// </summary>
			public static class Report
			{
				public const string GetData				= "dvreport_get_data";
				public const string GetInfo				= "dvsys_report_get_info";
				public const string List				= "dvsys_report_list";
			}
			public static class Row
			{
				public const string Exists					= "dvsys_row_exists";
				public const string GetChildCards			= "dvsys_row_get_child_cards";
			}
			/// <summary>
			/// DropSearch maps to dvsys_search_drop.
			/// </summary>
			public static class Search
			{
				public const string GetCards				= "dvsys_search_get_cards";
				public const string StoreResults			= "dvsys_search_store_results";
				public const string DropSearch				= "dvsys_search_drop";
			}
			/// <summary>
			/// GetSectionsFTStatus uses the plural dvsys_sections_ stem, unlike GetSectionInfo.
			/// </summary>
			public static class Section
			{
				public const string GetSectionInfo			= "dvsys_section_get_info";
				public const string GetSectionsFTStatus	= "dvsys_sections_get_ft_status";
			}
			/// <summary>
			/// GetParentSDID maps to dvsys_sec_get_parent_object_sdid; SetObjectSDID has a _group
			/// twin, GetObjectSDID does not.
			/// </summary>
			public static class Security
			{
				public const string ReadSD					= "dvsys_sec_read_sd";
				public const string WriteSD					= "dvsys_sec_write_sd";
				public const string GetObjectSDID			= "dvsys_sec_get_object_sdid";
				public const string SetObjectSDID			= "dvsys_sec_set_object_sdid";
				public const string SetObjectSDIDGroup		= "dvsys_sec_set_object_sdid_group";
				public const string GetParentSDID			= "dvsys_sec_get_parent_object_sdid";
			}
			public static class Session
			{
				public const string Close					= "dvsys_session_close";
				public const string ClearOld				= "dvsys_session_clear_old";
				public const string Create					= "dvsys_session_create";
				public const string List					= "dvsys_session_list";
				public const string Touch					= "dvsys_session_touch";
				public const string Check					= "dvsys_session_check";
				public const string GetInfo					= "dvsys_session_get_info";
			}
			public static class Transform
			{
				public const string Delete					= "dvsys_transform_delete";
				public const string List					= "dvsys_transform_list";
				public const string Read					= "dvsys_transform_read";
				public const string Update					= "dvsys_transform_update";
				public const string Write					= "dvsys_transform_write";
			}
			public static class User
			{
				public const string GetAccount				= "dvsys_user_get_account";
				public const string GetInfo					= "dvsys_user_get_info";
				public const string SetInfo					= "dvsys_user_set_info";
				public const string GetID					= "dvsys_user_get_id";
			}
			/// <summary>
			/// DropView is dvsys_drop_view, with the verb before the noun, unlike the dvsys_view_
			/// names beside it.
			/// </summary>
			public static class View
			{
				public const string GetDigestData			= "dvsys_view_get_digest_data";
				public const string GetDefinition			= "dvsys_view_get_definition";
				public const string DropView				= "dvsys_drop_view";
			}
			/// <summary>
			/// PromoteProcess and PromoteProcesses are separate procedures, one singular and one
			/// plural.
			/// </summary>
			public static class Workflow
			{
				public const string DetectActiveProcesses	= "dvsys_workflow_detect_active_processes";
				public const string GetActiveProcesses		= "dvsys_workflow_get_active_processes";
				public const string PromoteProcesses		= "dvsys_workflow_promote_processes";
				public const string PromoteProcess			= "dvsys_workflow_promote_process";
				public const string LogMessage				= "dvsys_workflow_log_message";
			}
		}

		/// <summary>
		/// The dvsp_ view data procedure; the other view procedures sit under Sys.View.
		/// </summary>
		public static class View
		{
			public const string GetData						= "dvsp_view_get_data";
		}
	}
}

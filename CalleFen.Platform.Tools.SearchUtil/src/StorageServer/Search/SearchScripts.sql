<%CREATE_SEARCH_TABLE%>
CREATE TABLE [dbo].[#dvsys_search] (
	[InstanceID] uniqueidentifier NOT NULL,
	[SDID] uniqueidentifier NULL,
	[Enabled] bit NULL)

<%EXPAND_TREE_INIT_LEVEL%>
DECLARE @{0}Level int
SET @{0}Level = 0

<%EXPAND_TREE_DECLARE%>
DECLARE @{0} TABLE([RowID] uniqueidentifier, [Level] int)

<%EXPAND_TREE_INIT%>
INSERT @{0} ([RowID], [Level]) VALUES ({1}, 0)

<%EXPAND_TREE_POPULATE_2K5%>
;WITH tTree ([RowID]) AS (
	SELECT [RowID] FROM @{0}
	UNION ALL
	SELECT tRow.[{3}] FROM [dbo].[dv{1}_{2}] tRow WITH(NOLOCK)
	JOIN tTree ON tRow.[{4}] = tTree.[RowID]
	WHERE ISNULL(tRow.[{3}], '00000000-0000-0000-0000-000000000000') <> '00000000-0000-0000-0000-000000000000')
INSERT @{0} ([RowID], [Level])
SELECT DISTINCT [RowID], 1 FROM tTree
WHERE [RowID] NOT IN (SELECT [RowID] FROM @{0})
OPTION (MAXRECURSION 0)

<%EXPAND_TREE_POPULATE_2K%>
WHILE @@ROWCOUNT > 0
BEGIN
	SET @{0}Level = @{0}Level + 1
	INSERT @{0} ([RowID], [Level])
	SELECT DISTINCT tRow.[{3}], @{0}Level
	FROM [dbo].[dv{1}_{2}] tRow WITH(NOLOCK)
	JOIN @{0} tTree ON tRow.[{4}] = tTree.[RowID]
	WHERE tTree.[Level] = @{0}Level - 1
	AND ISNULL(tRow.[{3}], '00000000-0000-0000-0000-000000000000') <> '00000000-0000-0000-0000-000000000000'
	AND tRow.[{3}] NOT IN (SELECT [RowID] FROM @{0})
END

<%FOLDER_DECLARE_TABLE%>
DECLARE @ScopeFolders TABLE([RowID] uniqueidentifier)

<%FOLDER_INSERT%>
INSERT @ScopeFolders ([RowID]) VALUES ('{0}')

<%FOLDER_INSERT_WITH_CHILDREN%>
;WITH tTree ([RowID]) AS (
	SELECT CAST('{0}' AS uniqueidentifier)
	UNION ALL
	SELECT tFolders.[RowID] FROM [dbo].[dvtable_{{FE27631D-EEEA-4E2E-A04C-D4351282FB55}}] tFolders WITH(NOLOCK)
	JOIN tTree ON tFolders.[ParentTreeRowID] = tTree.[RowID])
INSERT @ScopeFolders ([RowID])
SELECT [RowID] FROM tTree
OPTION (MAXRECURSION 0)

<%FOLDER_LIMIT_BY_SCOPE%>
DELETE FROM [dbo].[#dvsys_search]
WHERE [InstanceID] NOT IN (
	SELECT ISNULL(tShortcuts.[HardCardID], tShortcuts.[CardID])
	FROM [dbo].[dvtable_{{EB1D77DD-45BD-4A5E-82A7-A0E3B1EB1D74}}] tShortcuts WITH(NOLOCK)
	JOIN @ScopeFolders tScope ON tScope.[RowID] = tShortcuts.[ParentRowID]
	WHERE ISNULL(tShortcuts.[HardCardID], tShortcuts.[CardID]) IS NOT NULL{0})

<%FOLDER_EXCLUDE_DELETED%>
	AND ISNULL(tShortcuts.[Deleted], 0) = 0

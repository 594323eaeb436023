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

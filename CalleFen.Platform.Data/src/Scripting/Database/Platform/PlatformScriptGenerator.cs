using CalleFen.Platform.Data.Metadata.DatabaseModel;
using System.CodeDom.Compiler;
using System.IO;

namespace CalleFen.Platform.Data.Scripting.Database.Platform
{

	#region Class : PlatformScriptGenerator

	internal sealed class PlatformScriptGenerator : ScriptGeneratorBase
	{
		#region Constructors

			public PlatformScriptGenerator(MsSqlOptions options, DbNameTable nameTable)
				: base(options, nameTable)
			{
				// Nothing
			}
			
		#endregion

		#region Public Methods
		
			public void GeneratePlatformScript(TextWriter writer)
			{
				if (writer == null)
				{
					throw Error.ArgumentNull("writer");
				}
			platform_cardLib(writer);
			
			}

		#endregion

			#region Generated from /global/include/platform_num.sql

			[GeneratedCode("StencilGenerator", "1.0.0.0")]
			private void num_allocate_number(TextWriter writer)
			{
			writer.Write(@"
-- @UserID uniqueidentifier
-- @SessionID uniqueidentifier
-- @NumeratorID uniqueidentifier
-- @NumUserID uniqueidentifier
-- @Zone nvarchar(32)
-- @Number int = NULL OUTPUT
-- @NumberID uniqueidentifier = NULL OUTPUT
BEGIN
    SET NOCOUNT ON

    DECLARE @Error AS int
    SELECT @Error = ");
			writer.Write(GetFullName("system.card_check_status"));
			writer.Write(@" (@UserID, @SessionID, @NumeratorID, 1)
    IF @Error <> 0
        RETURN @Error

    -- Check input and numerator state
    SELECT
        @Error = CASE
                    WHEN ISNULL([NotAvailable], 0) = 1 THEN 0x689 -- Numerator is not available
                    WHEN @Number < FirstNumber THEN 0x681 -- InvalidNumberOrNumberInUse
                    WHEN @Number > LastNumber THEN 0x681 -- InvalidNumberOrNumberInUse
                    ELSE @Error
                 END
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_numerator"));
			writer.Write(@" WITH(NOLOCK)
    WHERE InstanceID = @NumeratorID

    IF @Error <> 0
        RETURN @Error

    -- Select zone ID and lock it
    DECLARE @ZoneID As uniqueidentifier
    SELECT @ZoneID = RowID
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_zones"));
			writer.Write(@" WITH(ROWLOCK)
    WHERE
            InstanceID = @NumeratorID
        AND ZoneName = @Zone

    -- Check that number is not busy
    IF EXISTS(
        SELECT Number
        FROM ");
			writer.Write(GetFullName("platform.numeratorcard_busynumbers"));
			writer.Write(@" WITH(NOLOCK)
        WHERE
                ParentRowID = @ZoneID
            AND Number = @Number)
    BEGIN
        RETURN 0x684 -- NumberInUse
    END

    DECLARE @FirstNum int
    DECLARE @LastNum int
    DECLARE @NewFirstNum int
    DECLARE @NewLastNum int
    DECLARE @RangeID uniqueidentifier
    DECLARE @OwnerID uniqueidentifier

    -- Get free range that contain specified number
    SELECT
        @RangeID = RowID
       ,@FirstNum = FirstNumber
       ,@LastNum = LastNumber
       ,@OwnerID = OwnerID
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_freeranges"));
			writer.Write(@" WITH(NOLOCK)
    WHERE
            ParentRowID = @ZoneID
        AND ISNULL(OwnerID, @NumUserID) = @NumUserID
        AND FirstNumber <= @Number
        AND LastNumber >= @Number

    IF @RangeID IS NULL
        RETURN 0x686 -- Number is reserved for another user

    IF @FirstNum = @LastNum
    BEGIN
        -- Now range has no free numbers so delete it
        DELETE ");
			writer.Write(GetFullName("platform.numeratorcard_freeranges"));
			writer.Write(@" WITH(ROWLOCK)
        WHERE RowID = @RangeID
    END
    ELSE
    BEGIN
        IF @Number > @FirstNum AND @Number < @LastNum
            -- Number divides range on 2 pieces
            SELECT @NewFirstNum = @Number + 1, @NewLastNum = @LastNum, @LastNum = @Number - 1
        ELSE IF @Number = @FirstNum
            -- Move left bound
            SELECT @FirstNum = @FirstNum + 1
        ELSE
            -- Move right bound
            SELECT @LastNum = @LastNum - 1

        -- Modify range boundaries
        UPDATE ");
			writer.Write(GetFullName("platform.numeratorcard_freeranges"));
			writer.Write(@" WITH(ROWLOCK)
        SET
            FirstNumber = @FirstNum
           ,LastNumber = @LastNum
        WHERE RowID = @RangeID

        -- Create new range if old one was divided
        IF @NewFirstNum IS NOT NULL
        BEGIN
            INSERT ");
			writer.Write(GetFullName("platform.numeratorcard_freeranges"));
			writer.Write(@" WITH(ROWLOCK)
            (
                RowID
               ,InstanceID
               ,ParentRowID
               ,ParentTreeRowID
               ,FirstNumber
               ,LastNumber
               ,OwnerID
            )
            VALUES
            (
                NEWID()
               ,@NumeratorID
               ,@ZoneID
               ,'00000000-0000-0000-0000-000000000000'
               ,@NewFirstNum
               ,@NewLastNum
               ,@OwnerID
            )
        END
    END

    SET @NumberID = NEWID()

    -- Register busy number
    INSERT ");
			writer.Write(GetFullName("platform.numeratorcard_busynumbers"));
			writer.Write(@" WITH(ROWLOCK)
    (
        RowID
       ,InstanceID
       ,ParentRowID
       ,ParentTreeRowID
       ,Number
    )
    VALUES
    (
        @NumberID
       ,@NumeratorID
       ,@ZoneID
       ,'00000000-0000-0000-0000-000000000000'
       ,@Number
    )
END

");

			}

			[GeneratedCode("StencilGenerator", "1.0.0.0")]
			private void num_allocate_numbers(TextWriter writer)
			{
			writer.Write(@"
-- @UserID uniqueidentifier
-- @SessionID uniqueidentifier
-- @NumeratorID uniqueidentifier
-- @Zone nvarchar(32)
-- @StartNumber int
-- @EndNumber int
BEGIN
    SET NOCOUNT ON

    DECLARE @Error int
    SELECT @Error = ");
			writer.Write(GetFullName("system.card_check_status"));
			writer.Write(@" (@UserID, @SessionID, @NumeratorID, 1)
    IF @Error <> 0
        RETURN @Error

    DECLARE @FirstNum int
    DECLARE @LastNum int

    -- Check Numerator state and correct boundaries
    SELECT
        @StartNumber = CASE
                            WHEN FirstNumber > @StartNumber THEN FirstNumber
                            ELSE @StartNumber
                       END
       ,@EndNumber = CASE
                        WHEN LastNumber < @EndNumber THEN LastNumber
                        ELSE @EndNumber
                     END
       ,@Zone = CASE
                    WHEN LEN(@Zone) = 0 THEN NULL
                    ELSE @Zone
                END
       ,@Error = CASE
                    WHEN ISNULL([NotAvailable], 0) = 1 THEN 0x689 -- Numerator is not available
                    ELSE @Error
                 END
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_numerator"));
			writer.Write(@" WITH(NOLOCK)
    WHERE InstanceID = @NumeratorID

    IF @Error <> 0
        RETURN @Error

    DECLARE @i int
    DECLARE @NumbersTable TABLE (Number int)

    SET @i = @StartNumber

    -- Fill table with range numbers
    WHILE @i <= @EndNumber
    BEGIN
        INSERT @NumbersTable (Number)
        VALUES (@i)
        SET @i = @i + 1
    END

    DECLARE @Zones TABLE (ZoneID uniqueidentifier)

    -- Fetch zone ids and lock it
    INSERT @Zones(ZoneID)
    SELECT RowID
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_zones"));
			writer.Write(@" WITH(ROWLOCK)
    WHERE
            InstanceID = @NumeratorID
        AND ZoneName = ISNULL(@Zone, ZoneName)

    DECLARE @AllocateNumbers TABLE
    (
        ZoneID uniqueidentifier
       ,RangeID uniqueidentifier
       ,Number int
    )

    -- Prepare numbers to allocate
    INSERT @AllocateNumbers
    (
        ZoneID
       ,[RangeID]
       ,Number
    )
    SELECT
        tFree.ParentRowID
       ,tFree.RowID
       ,tNumbers.Number
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_freeranges"));
			writer.Write(@" tFree WITH(NOLOCK)
    CROSS JOIN @NumbersTable tNumbers
    JOIN @Zones tZones ON tFree.ParentRowID = tZones.ZoneID
    WHERE
            ISNULL(tFree.OwnerID, @UserID) = @UserID
        AND tFree.FirstNumber <= tNumbers.Number
        AND tFree.LastNumber >= tNumbers.Number

    DECLARE @FreeRanges TABLE
    (
        RangeID uniqueidentifier
       ,FirstNum int
       ,LastNum int
       ,Type int
       ,NewFirstNum int
       ,NewLastNum int
    )

    -- Fetch ranges to modify
    INSERT @FreeRanges([RangeID])
    SELECT DISTINCT [RangeID]
    FROM @AllocateNumbers

    -- Get range boundaries
    UPDATE tRanges
    SET
        [FirstNum] = tFree.FirstNumber
       ,[LastNum] = tFree.LastNumber
    FROM @FreeRanges tRanges
    JOIN ");
			writer.Write(GetFullName("platform.numeratorcard_freeranges"));
			writer.Write(@" tFree WITH(NOLOCK) ON tFree.RowID = tRanges.[RangeID]

    UPDATE tRanges
    SET Type = CASE
                    WHEN tLeftBounds.Number IS NOT NULL AND tRightBounds.Number IS NOT NULL THEN 1 -- Range fully allocated
                    WHEN tLeftBounds.Number IS NOT NULL AND tRightBounds.Number IS NULL THEN 2 -- Left bound allocated
                    WHEN tLeftBounds.Number IS NULL AND tRightBounds.Number IS NOT NULL THEN 3 -- Right bound allocated
                    ELSE 4 -- Numbers inside range allocated
                 END
    FROM @FreeRanges tRanges
    LEFT JOIN @AllocateNumbers tLeftBounds ON tRanges.[FirstNum] = tLeftBounds.Number
    LEFT JOIN @AllocateNumbers tRightBounds ON tRanges.[LastNum] = tRightBounds.Number

    -- Delete fully allocated ranges
    DELETE tFree
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_freeranges"));
			writer.Write(@" tFree WITH(ROWLOCK)
    JOIN @FreeRanges tRanges ON tFree.RowID = tRanges.[RangeID]
    WHERE tRanges.Type = 1

    DELETE @FreeRanges
    WHERE Type = 1

    IF EXISTS(SELECT [RangeID] FROM @FreeRanges)
    BEGIN
        -- Set new bounds
        UPDATE tMain
        SET
            [FirstNum] = CASE tMain.Type
                            WHEN 2 THEN tAlloc.[MaxNumber] + 1 -- left boundary allocated
                            ELSE tMain.[FirstNum]
                         END
           ,[LastNum] = CASE tMain.Type
                            WHEN 3 THEN tAlloc.[MinNumber] - 1 -- right boundary allocated
                            WHEN 4 THEN tAlloc.[MinNumber] - 1 -- allocated numbers inside range
                            ELSE tMain.[LastNum]
                        END
          ,[NewFirstNum] = CASE tMain.Type
                               WHEN 4 THEN tAlloc.[MaxNumber] + 1 -- allocated numbers inside range
                               ELSE tMain.[NewFirstNum]
                           END
          ,[NewLastNum] = CASE tMain.Type
                               WHEN 4 THEN tMain.[LastNum] -- preserve old right boundary
                               ELSE tMain.[NewLastNum]
                          END
        FROM @FreeRanges tMain
        JOIN
        (
            SELECT tRanges.[RangeID] [RangeID], MIN(tNumbers.Number) [MinNumber], MAX(tNumbers.Number) [MaxNumber]
            FROM @FreeRanges tRanges
            JOIN @AllocateNumbers tNumbers ON tRanges.[RangeID] = tNumbers.[RangeID]
            GROUP BY tRanges.[RangeID]
        ) tAlloc ON tMain.[RangeID] = tAlloc.[RangeID]

        -- Set new range boundaries
        UPDATE tFree
        SET
            FirstNumber = tRanges.[FirstNum]
           ,LastNumber = tRanges.[LastNum]
        FROM ");
			writer.Write(GetFullName("platform.numeratorcard_freeranges"));
			writer.Write(@" tFree WITH(ROWLOCK)
        JOIN @FreeRanges tRanges ON tFree.RowID = tRanges.[RangeID]
        WHERE tRanges.Type IN (2,3,4)

        DELETE @FreeRanges
        WHERE Type IN (2,3)

        IF EXISTS(SELECT [RangeID] FROM @FreeRanges)
        BEGIN
            -- Insert new ranges
            INSERT ");
			writer.Write(GetFullName("platform.numeratorcard_freeranges"));
			writer.Write(@" WITH(ROWLOCK)
            (
                RowID
               ,InstanceID
               ,ParentRowID
               ,ParentTreeRowID
               ,FirstNumber
               ,LastNumber
               ,OwnerID
            )
            SELECT
                NEWID()
               ,@NumeratorID
               ,tOld.ParentRowID
               ,'00000000-0000-0000-0000-000000000000'
               ,tRanges.[NewFirstNum]
               ,tRanges.[NewLastNum]
               ,tOld.OwnerID
           FROM @FreeRanges tRanges
           JOIN ");
			writer.Write(GetFullName("platform.numeratorcard_freeranges"));
			writer.Write(@" tOld WITH(NOLOCK) ON tOld.RowID = tRanges.[RangeID]
           WHERE tRanges.Type = 4
        END
    END

    -- Register busy numbers
    INSERT ");
			writer.Write(GetFullName("platform.numeratorcard_busynumbers"));
			writer.Write(@" WITH(ROWLOCK)
    (
        RowID
       ,InstanceID
       ,ParentRowID
       ,ParentTreeRowID
       ,Number
    )
    SELECT
        NEWID()
       ,@NumeratorID
       ,tNumbers.ZoneID
       ,'00000000-0000-0000-0000-000000000000'
       ,tNumbers.Number
    FROM @AllocateNumbers tNumbers
END

");

			}

			[GeneratedCode("StencilGenerator", "1.0.0.0")]
			private void num_change_left_bound(TextWriter writer)
			{
			writer.Write(@"
-- @UserID uniqueidentifier
-- @SessionID uniqueidentifier
-- @NumeratorID uniqueidentifier
-- @ForceChange bit
-- @NewLeftBound int
BEGIN
    SET NOCOUNT ON

    DECLARE @Error int
    SELECT @Error = ");
			writer.Write(GetFullName("system.card_check_status"));
			writer.Write(@" (@UserID, @SessionID, @NumeratorID, 1)
    IF @Error <> 0
        RETURN @Error

    DECLARE @OldLeftBound int
    SELECT @OldLeftBound = FirstNumber
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_numerator"));
			writer.Write(@" WITH(NOLOCK)
    WHERE InstanceID = @NumeratorID

    DECLARE @Zones TABLE
    (
        ID uniqueidentifier
    )

    -- Fetch affected zones
    INSERT @Zones (ID)
    SELECT RowID
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_zones"));
			writer.Write(@" WITH(NOLOCK)
    WHERE InstanceID = @NumeratorID

    IF @NewLeftBound > @OldLeftBound
    BEGIN
        DELETE tBusy
        FROM ");
			writer.Write(GetFullName("platform.numeratorcard_busynumbers"));
			writer.Write(@" tBusy WITH(ROWLOCK)
        JOIN @Zones tZones ON tBusy.ParentRowID = tZones.ID
        WHERE tBusy.Number < @NewLeftBound

        IF @@ROWCOUNT > 0 AND @ForceChange = 0
            RETURN 0x688 -- Exluded range has used numbers

        -- Modify ranges
        DELETE tRanges
        FROM ");
			writer.Write(GetFullName("platform.numeratorcard_ranges"));
			writer.Write(@" tRanges WITH(ROWLOCK)
        WHERE
                InstanceID = @NumeratorID
            AND LastNumber < @NewLeftBound

        UPDATE tRanges
        SET FirstNumber = @NewLeftBound
        FROM ");
			writer.Write(GetFullName("platform.numeratorcard_ranges"));
			writer.Write(@" tRanges WITH(ROWLOCK)
        WHERE
                InstanceID = @NumeratorID
            AND FirstNumber < @NewLeftBound

        -- Modify free ranges
        DELETE tFree
        FROM ");
			writer.Write(GetFullName("platform.numeratorcard_freeranges"));
			writer.Write(@" tFree WITH(ROWLOCK)
        JOIN @Zones tZones ON tFree.ParentRowID = tZones.ID
        WHERE tFree.LastNumber < @NewLeftBound

        UPDATE tFree
        SET FirstNumber = @NewLeftBound
        FROM ");
			writer.Write(GetFullName("platform.numeratorcard_freeranges"));
			writer.Write(@" tFree WITH(ROWLOCK)
        JOIN @Zones tZones ON tFree.ParentRowID = tZones.ID
        WHERE tFree.FirstNumber < @NewLeftBound
    END
    ELSE IF @NewLeftBound < @OldLeftBound
    BEGIN
        -- Save new free ranges
        INSERT ");
			writer.Write(GetFullName("platform.numeratorcard_freeranges"));
			writer.Write(@" WITH(ROWLOCK)
        (
            RowID
           ,InstanceID
           ,ParentRowID
           ,ParentTreeRowID
           ,FirstNumber
           ,LastNumber
           ,OwnerID
        )
        SELECT
            NEWID()
           ,@NumeratorID
           ,tZones.ID
           ,'00000000-0000-0000-0000-000000000000'
           ,@NewLeftBound
           ,@OldLeftBound - 1
           ,NULL
        FROM @Zones tZones
    END

    UPDATE tMain
    SET FirstNumber = @NewLeftBound
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_numerator"));
			writer.Write(@" tMain WITH(ROWLOCK)
    WHERE tMain.InstanceID = @NumeratorID
END

");

			}

			[GeneratedCode("StencilGenerator", "1.0.0.0")]
			private void num_change_right_bound(TextWriter writer)
			{
			writer.Write(@"
-- @UserID uniqueidentifier
-- @SessionID uniqueidentifier
-- @NumeratorID uniqueidentifier
-- @ForceChange bit
-- @NewRightBound int
BEGIN
    SET NOCOUNT ON

    DECLARE @Error int
    SELECT @Error = ");
			writer.Write(GetFullName("system.card_check_status"));
			writer.Write(@" (@UserID, @SessionID, @NumeratorID, 1)
    IF @Error <> 0
        RETURN @Error

    DECLARE @OldRightBound int
    SELECT @OldRightBound = LastNumber
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_numerator"));
			writer.Write(@" WITH(NOLOCK)
    WHERE InstanceID = @NumeratorID

    DECLARE @Zones TABLE
    (
        ID uniqueidentifier
    )

    -- Fetch affected zones
    INSERT @Zones (ID)
    SELECT RowID
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_zones"));
			writer.Write(@" WITH(NOLOCK)
    WHERE InstanceID = @NumeratorID

    IF @NewRightBound < @OldRightBound
    BEGIN
        DELETE tBusy
        FROM ");
			writer.Write(GetFullName("platform.numeratorcard_busynumbers"));
			writer.Write(@" tBusy WITH(ROWLOCK)
        JOIN @Zones tZones ON tBusy.ParentRowID = tZones.ID
        WHERE tBusy.Number > @NewRightBound

        IF @@ROWCOUNT > 0 AND @ForceChange = 0
            RETURN 0x688 -- Exluded range has used numbers

        -- Modify ranges
        DELETE tRanges
        FROM ");
			writer.Write(GetFullName("platform.numeratorcard_ranges"));
			writer.Write(@" tRanges WITH(ROWLOCK)
        WHERE
                InstanceID = @NumeratorID
            AND FirstNumber > @NewRightBound

        UPDATE tRanges
        SET LastNumber = @NewRightBound
        FROM ");
			writer.Write(GetFullName("platform.numeratorcard_ranges"));
			writer.Write(@" tRanges WITH(ROWLOCK)
        WHERE
                InstanceID = @NumeratorID
            AND LastNumber > @NewRightBound

        -- Modify free ranges
        DELETE tFree
        FROM ");
			writer.Write(GetFullName("platform.numeratorcard_freeranges"));
			writer.Write(@" tFree WITH(ROWLOCK)
        JOIN @Zones tZones ON tFree.ParentRowID = tZones.ID
        WHERE tFree.FirstNumber > @NewRightBound

        UPDATE tFree
        SET LastNumber = @NewRightBound
        FROM ");
			writer.Write(GetFullName("platform.numeratorcard_freeranges"));
			writer.Write(@" tFree WITH(ROWLOCK)
        JOIN @Zones tZones ON tFree.ParentRowID = tZones.ID
        WHERE tFree.LastNumber > @NewRightBound
    END
    ELSE IF @NewRightBound > @OldRightBound
    BEGIN
        -- Save new free ranges
        INSERT ");
			writer.Write(GetFullName("platform.numeratorcard_freeranges"));
			writer.Write(@" WITH(ROWLOCK)
        (
            RowID
           ,InstanceID
           ,ParentRowID
           ,ParentTreeRowID
           ,FirstNumber
           ,LastNumber
           ,OwnerID
        )
        SELECT
            NEWID()
           ,@NumeratorID
           ,tZones.ID
           ,'00000000-0000-0000-0000-000000000000'
           ,@OldRightBound + 1
           ,@NewRightBound
           ,NULL
        FROM @Zones tZones
    END

    UPDATE tMain
    SET LastNumber = @NewRightBound
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_numerator"));
			writer.Write(@" tMain WITH(ROWLOCK)
    WHERE tMain.InstanceID = @NumeratorID
END

");

			}

			[GeneratedCode("StencilGenerator", "1.0.0.0")]
			private void num_create_free_range(TextWriter writer)
			{
			writer.Write(@"
-- @NumeratorID uniqueidentifier
-- @ZoneID uniqueidentifier
BEGIN
    SET NOCOUNT ON

    -- Init Zone free ranges
    DECLARE @FirstNumber int
    DECLARE @LastNumber int

    SELECT
        @FirstNumber = FirstNumber
       ,@LastNumber = LastNumber
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_numerator"));
			writer.Write(@" WITH(NOLOCK)
    WHERE InstanceID = @NumeratorID

    DECLARE @Num int
    DECLARE @Max int
    DECLARE @LeftBound int
    DECLARE @RightBound int
    DECLARE @Bound int
    DECLARE @Ranges TABLE
    (
        Num int IDENTITY PRIMARY KEY NOT NULL
       ,FirstNumber int NOT NULL
       ,LastNumber int NOT NULL
       ,OwnerID uniqueidentifier NULL
    )

    -- Fetch reserved range info
    INSERT @Ranges
    (
        FirstNumber
       ,LastNumber
       ,OwnerID
    )
    SELECT
        FirstNumber
       ,LastNumber
       ,OwnerID
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_ranges"));
			writer.Write(@" WITH(NOLOCK)
    WHERE InstanceID = @NumeratorID
    ORDER BY FirstNumber ASC

    SELECT @Max = ISNULL(@@IDENTITY, 0), @Num = 1, @Bound = @FirstNumber

    -- Insert free ranges
    WHILE @Num <= @Max
    BEGIN
        SELECT
            @LeftBound = FirstNumber
           ,@RightBound = LastNumber
        FROM @Ranges
        WHERE Num = @Num

        IF @Bound < @LeftBound
        BEGIN
            INSERT @Ranges
            (
                FirstNumber
               ,LastNumber
               ,OwnerID
            )
            VALUES
            (
                @Bound
               ,@LeftBound - 1
               ,NULL
            )
        END

        SET @Bound = @RightBound + 1
        SET @Num = @Num + 1
    END

    IF @Bound <= @LastNumber
    BEGIN
        INSERT @Ranges
        (
            FirstNumber
           ,LastNumber
           ,OwnerID
        )
        VALUES
        (
            @Bound
           ,@LastNumber
           ,NULL
        )
    END

    INSERT ");
			writer.Write(GetFullName("platform.numeratorcard_freeranges"));
			writer.Write(@" WITH(ROWLOCK)
    (
        RowID
       ,InstanceID
       ,ParentRowID
       ,ParentTreeRowID
       ,FirstNumber
       ,LastNumber
       ,OwnerID
    )
    SELECT
        NEWID()
       ,@NumeratorID
       ,@ZoneID
       ,'00000000-0000-0000-0000-000000000000'
       ,FirstNumber
       ,LastNumber
       ,OwnerID
    FROM @Ranges
END

");

			}

			[GeneratedCode("StencilGenerator", "1.0.0.0")]
			private void num_get_first_free(TextWriter writer)
			{
			writer.Write(@"
-- @UserID uniqueidentifier
-- @SessionID uniqueidentifier
-- @NumeratorID uniqueidentifier
-- @NumUserID uniqueidentifier
-- @Zone nvarchar(32)
-- @Number int = NULL OUTPUT
-- @NumberID uniqueidentifier = NULL OUTPUT
BEGIN
    SET NOCOUNT ON

    DECLARE @Error int
    SELECT @Error = ");
			writer.Write(GetFullName("system.card_check_status"));
			writer.Write(@" (@UserID, @SessionID, @NumeratorID, 1)
    IF @Error <> 0
        RETURN @Error

    DECLARE @NotAvailable bit
    SELECT @NotAvailable = [NotAvailable]
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_numerator"));
			writer.Write(@" WITH(NOLOCK)
    WHERE InstanceID = @NumeratorID

    IF @NotAvailable = 1
        RETURN 0x689 --Numerator is not available

    -- Select zone ID and lock it
    DECLARE @ZoneID As uniqueidentifier
    SELECT @ZoneID = RowID
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_zones"));
			writer.Write(@" WITH(ROWLOCK)
    WHERE
            InstanceID = @NumeratorID
        AND ZoneName = @Zone

    DECLARE @RangeID uniqueidentifier
    DECLARE @LastNum int

    -- Get first free range for specified user
    SELECT TOP 1
        @RangeID = RowID
       ,@Number = FirstNumber
       ,@LastNum = LastNumber
       ,@NumberID = NEWID()
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_freeranges"));
			writer.Write(@" WITH(NOLOCK)
    WHERE
            ParentRowID = @ZoneID
        AND ISNULL(OwnerID, @NumUserID) = @NumUserID
    ORDER BY FirstNumber ASC

    IF @RangeID IS NULL
        RETURN 0x687 --NoFreeNumbers

    IF @Number < @LastNum
    BEGIN
        -- Change free range boundary
        UPDATE ");
			writer.Write(GetFullName("platform.numeratorcard_freeranges"));
			writer.Write(@" WITH(ROWLOCK)
        SET FirstNumber = @Number + 1
        WHERE RowID = @RangeID
    END
    ELSE
    BEGIN
        -- Now range has no free numbers so delete it
        DELETE ");
			writer.Write(GetFullName("platform.numeratorcard_freeranges"));
			writer.Write(@" WITH(ROWLOCK)
        WHERE RowID = @RangeID
    END

    -- Register busy number
    INSERT ");
			writer.Write(GetFullName("platform.numeratorcard_busynumbers"));
			writer.Write(@" WITH(ROWLOCK)
    (
        RowID
       ,InstanceID
       ,ParentRowID
       ,ParentTreeRowID
       ,Number
    )
    VALUES
    (
        @NumberID
       ,@NumeratorID
       ,@ZoneID
       ,'00000000-0000-0000-0000-000000000000'
       ,@Number
    )
END

");

			}

			[GeneratedCode("StencilGenerator", "1.0.0.0")]
			private void num_get_max_free(TextWriter writer)
			{
			writer.Write(@"
-- @UserID uniqueidentifier
-- @SessionID uniqueidentifier
-- @NumeratorID uniqueidentifier
-- @NumUserID uniqueidentifier
-- @Zone nvarchar(32)
-- @Number int = NULL OUTPUT
-- @NumberID uniqueidentifier = NULL OUTPUT
BEGIN
    SET NOCOUNT ON

    DECLARE @Error int
    SELECT @Error = ");
			writer.Write(GetFullName("system.card_check_status"));
			writer.Write(@" (@UserID, @SessionID, @NumeratorID, 1)
    IF @Error <> 0
        RETURN @Error

    DECLARE @NotAvailable bit
    SELECT @NotAvailable = [NotAvailable]
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_numerator"));
			writer.Write(@" WITH(NOLOCK)
    WHERE InstanceID = @NumeratorID

    IF @NotAvailable = 1
        RETURN 0x689 --Numerator is not available

    -- Select zone ID and lock it
    DECLARE @ZoneID As uniqueidentifier
    SELECT @ZoneID = RowID
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_zones"));
			writer.Write(@" WITH(ROWLOCK)
    WHERE
            InstanceID = @NumeratorID
        AND ZoneName = @Zone

    DECLARE @RangeID uniqueidentifier
    DECLARE @FirstNum int

    -- Get max free range for specified user
    SELECT TOP 1
        @RangeID = RowID
       ,@FirstNum = FirstNumber
       ,@Number = LastNumber
       ,@NumberID = NEWID()
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_freeranges"));
			writer.Write(@" WITH(NOLOCK)
    WHERE
            ParentRowID = @ZoneID
        AND ISNULL(OwnerID, @NumUserID) = @NumUserID
    ORDER BY LastNumber DESC

    IF @RangeID IS NULL
        RETURN 0x687 --NoFreeNumbers

    IF @Number > @FirstNum
    BEGIN
        -- Change free range boundary
        UPDATE ");
			writer.Write(GetFullName("platform.numeratorcard_freeranges"));
			writer.Write(@" WITH(ROWLOCK)
        SET LastNumber = @Number - 1
        WHERE RowID = @RangeID
    END
    ELSE
    BEGIN
        -- Now range has no free numbers so delete it
        DELETE ");
			writer.Write(GetFullName("platform.numeratorcard_freeranges"));
			writer.Write(@" WITH(ROWLOCK)
        WHERE RowID = @RangeID
    END

    -- Register busy number
    INSERT ");
			writer.Write(GetFullName("platform.numeratorcard_busynumbers"));
			writer.Write(@" WITH(ROWLOCK)
    (
        RowID
       ,InstanceID
       ,ParentRowID
       ,ParentTreeRowID
       ,Number
    )
    VALUES
    (
        @NumberID
       ,@NumeratorID
       ,@ZoneID
       ,'00000000-0000-0000-0000-000000000000'
       ,@Number
    )
END

");

			}

			[GeneratedCode("StencilGenerator", "1.0.0.0")]
			private void num_get_numbers_status(TextWriter writer)
			{
			writer.Write(@"
-- @NumeratorID uniqueidentifier
-- @Zone nvarchar(32)
-- @StartNumber int
-- @EndNumber int
BEGIN
    SET NOCOUNT ON

    DECLARE @Error AS int
    SELECT @Error = ");
			writer.Write(GetFullName("system.card_check_status"));
			writer.Write(@" (NULL, NULL, @NumeratorID, 0)
    IF @Error <> 0
        RETURN @Error

    DECLARE @FirstNum As int
    DECLARE @LastNum As int

    -- Select start and end numbers of numerator
    SELECT
        @FirstNum = FirstNumber
       ,@LastNum = LastNumber
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_numerator"));
			writer.Write(@" WITH(NOLOCK)
    WHERE InstanceID = @NumeratorID

    DECLARE @NumbersTable TABLE
    (
        Number int
       ,Status int
    )

    DECLARE @i int
    DECLARE @Status int

    SET @i = @StartNumber

    -- Fill table with range numbers
    WHILE @i <= @EndNumber
    BEGIN
        SELECT @Status = CASE
                            WHEN @FirstNum > @i OR @LastNum < @i THEN 3 -- Not exists
                            WHEN EXISTS(
                                SELECT InstanceID
                                FROM ");
			writer.Write(GetFullName("platform.numeratorcard_ranges"));
			writer.Write(@" WITH(NOLOCK)
                                WHERE
                                        InstanceID = @NumeratorID
                                    AND FirstNumber <= @i
                                    AND LastNumber >= @i) THEN 2 -- Reserved
                            ELSE 0 -- Free
                         END

        INSERT @NumbersTable
        (
            Number
           ,Status
        )
        VALUES
        (
            @i
           ,@Status
        )

        SET @i = @i + 1
    END

    DECLARE @ZonesTable TABLE
    (
        ID uniqueidentifier
       ,Name nvarchar(32) COLLATE database_default
    )

    -- Normalize zone name
    IF @Zone = N''
        SET @Zone = NULL

    -- Fetch available zones
    INSERT INTO @ZonesTable
    (
        ID
       ,Name
    )
    SELECT
        RowID
       ,ZoneName
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_zones"));
			writer.Write(@" WITH(NOLOCK)
    WHERE
            InstanceID = @NumeratorID
        AND ZoneName = ISNULL(@Zone, ZoneName)

    SELECT TOP 1000
        tZones.Name ZoneName
       ,tNumbers.Number Number
       ,CASE
            WHEN tBusy.Number IS NULL THEN tNumbers.Status
            ELSE 1 -- Busy
        END Status
    FROM @NumbersTable tNumbers
    CROSS JOIN @ZonesTable tZones
    LEFT JOIN ");
			writer.Write(GetFullName("platform.numeratorcard_busynumbers"));
			writer.Write(@" tBusy WITH(NOLOCK) ON (tBusy.ParentRowID = tZones.ID AND tBusy.Number = tNumbers.Number)
    ORDER BY tZones.Name, tNumbers.Number
END

");

			}

			[GeneratedCode("StencilGenerator", "1.0.0.0")]
			private void num_get_number_by_id(TextWriter writer)
			{
			writer.Write(@"
-- @NumeratorID uniqueidentifier
-- @Zone nvarchar(32)
-- @NumberID uniqueidentifier
-- @Number int = NULL OUTPUT
BEGIN
    SET NOCOUNT ON

    DECLARE @Error AS int
    SELECT @Error = ");
			writer.Write(GetFullName("system.card_check_status"));
			writer.Write(@" (NULL, NULL, @NumeratorID, 0)
    IF @Error <> 0
        RETURN @Error

    SELECT @Number = Number
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_busynumbers"));
			writer.Write(@" WITH(NOLOCK)
    WHERE RowID = @NumberID

    IF @@ROWCOUNT = 0
        RETURN 0x681 --InvalidNumberOrNumberInUse
END

");

			}

			[GeneratedCode("StencilGenerator", "1.0.0.0")]
			private void num_get_number_id(TextWriter writer)
			{
			writer.Write(@"
-- @NumeratorID uniqueidentifier
-- @ZoneID uniqueidentifier
-- @Number int
-- @NumberID uniqueidentifier = NULL OUTPUT
BEGIN
    SET NOCOUNT ON

    DECLARE @Error AS int
    SELECT @Error = ");
			writer.Write(GetFullName("system.card_check_status"));
			writer.Write(@" (NULL, NULL, @NumeratorID, 0)
    IF @Error <> 0
        RETURN @Error

    SELECT @NumberID = RowID
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_busynumbers"));
			writer.Write(@" WITH(NOLOCK)
    WHERE
            ParentRowID = @ZoneID
        AND Number = @Number

    IF @@ROWCOUNT = 0
        RETURN 0x681 --InvalidNumberOrNumberInUse
END

");

			}

			[GeneratedCode("StencilGenerator", "1.0.0.0")]
			private void num_get_number_status(TextWriter writer)
			{
			writer.Write(@"
-- @NumeratorID uniqueidentifier
-- @Zone nvarchar(32)
-- @Number int
-- @Status int = NULL OUTPUT
BEGIN
    SET NOCOUNT ON

    DECLARE @Error AS int
    SELECT @Error = ");
			writer.Write(GetFullName("system.card_check_status"));
			writer.Write(@" (NULL, NULL, @NumeratorID, 0)
    IF @Error <> 0
        RETURN @Error

    SET @Status = NULL

    -- Check if number out of boundaries
    SELECT @Status = CASE
                        WHEN FirstNumber > @Number THEN 3 -- Not exists
                        WHEN LastNumber < @Number THEN 3 -- Not exists
                        ELSE @Status
                     END
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_numerator"));
			writer.Write(@" WITH(NOLOCK)
    WHERE InstanceID = @NumeratorID

    IF @Status IS NOT NULL
        RETURN 0

    -- Fetch zone id
    DECLARE @ZoneID uniqueidentifier
    SELECT @ZoneID = RowID
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_zones"));
			writer.Write(@" WITH(NOLOCK)
    WHERE
            InstanceID = @NumeratorID
        AND ZoneName = @Zone

    -- Check if number is busy
    SELECT @Status = 1
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_busynumbers"));
			writer.Write(@" WITH(NOLOCK)
    WHERE
            ParentRowID = @ZoneID
        AND Number = @Number

    IF @Status IS NOT NULL
        RETURN 0

    -- Check if number is reserved
    SELECT @Status = 2
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_ranges"));
			writer.Write(@" WITH(NOLOCK)
    WHERE
            InstanceID = @NumeratorID
        AND FirstNumber <= @Number
        AND LastNumber >= @Number

    IF @Status IS NOT NULL
        RETURN 0

    -- Number is free
    SET @Status = 0
END

");

			}

			[GeneratedCode("StencilGenerator", "1.0.0.0")]
			private void num_release_number(TextWriter writer)
			{
			writer.Write(@"
-- @UserID uniqueidentifier
-- @SessionID uniqueidentifier
-- @NumeratorID uniqueidentifier
-- @Zone nvarchar(32)
-- @Number int
BEGIN
    SET NOCOUNT ON

    DECLARE @Error int
    SELECT @Error = ");
			writer.Write(GetFullName("system.card_check_status"));
			writer.Write(@" (@UserID, @SessionID, @NumeratorID, 1)
    IF @Error <> 0
        RETURN @Error

    -- Fetch zone ID
    DECLARE @ZoneID uniqueidentifier
    SELECT @ZoneID = RowID
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_zones"));
			writer.Write(@" WITH(NOLOCK)
    WHERE
            InstanceID = @NumeratorID
        AND ZoneName = @Zone

    -- Fetch number owner
    DECLARE @OwnerID uniqueidentifier
    SELECT @OwnerID = OwnerID
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_ranges"));
			writer.Write(@" WITH(NOLOCK)
    WHERE
            InstanceID = @NumeratorID
        AND FirstNumber <= @Number
        AND LastNumber >= @Number

    -- Remove busy number
    DELETE FROM ");
			writer.Write(GetFullName("platform.numeratorcard_busynumbers"));
			writer.Write(@" WITH(ROWLOCK)
    WHERE
            ParentRowID = @ZoneID
        AND Number = @Number

    IF @@ROWCOUNT > 0
    BEGIN
        -- Save free range info
        INSERT ");
			writer.Write(GetFullName("platform.numeratorcard_freeranges"));
			writer.Write(@" WITH(ROWLOCK)
        (
            RowID
           ,InstanceID
           ,ParentRowID
           ,ParentTreeRowID
           ,FirstNumber
           ,LastNumber
           ,OwnerID
        )
        VALUES
        (
            NEWID()
           ,@NumeratorID
           ,@ZoneID
           ,'00000000-0000-0000-0000-000000000000'
           ,@Number
           ,@Number
           ,@OwnerID
        )
    END
END

");

			}

			[GeneratedCode("StencilGenerator", "1.0.0.0")]
			private void num_release_numbers(TextWriter writer)
			{
			writer.Write(@"
-- @UserID uniqueidentifier
-- @SessionID uniqueidentifier
-- @NumeratorID uniqueidentifier
-- @Zone nvarchar(32)
-- @StartNumber int
-- @EndNumber int
BEGIN
    SET NOCOUNT ON

    DECLARE @Error int
    SELECT @Error = ");
			writer.Write(GetFullName("system.card_check_status"));
			writer.Write(@" (@UserID, @SessionID, @NumeratorID, 1)
    IF @Error <> 0
        RETURN @Error

    -- Check numerator boundaries
    SELECT
        @StartNumber = CASE
                            WHEN FirstNumber > @StartNumber THEN FirstNumber
                            ELSE @StartNumber
                       END
       ,@EndNumber = CASE
                        WHEN LastNumber < @EndNumber THEN LastNumber
                        ELSE @EndNumber
                     END
       ,@Zone = CASE
                    WHEN LEN(@Zone) = 0 THEN NULL
                    ELSE @Zone
                END
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_numerator"));
			writer.Write(@" WITH(NOLOCK)
    WHERE InstanceID = @NumeratorID

    DECLARE @Num int
    DECLARE @Max int
    DECLARE @LeftBound int
    DECLARE @RightBound int
    DECLARE @Bound int
    DECLARE @Ranges TABLE
    (
        Num int IDENTITY PRIMARY KEY NOT NULL
       ,FirstNumber int NOT NULL
       ,LastNumber int NOT NULL
       ,OwnerID uniqueidentifier NULL
    )

    -- Fetch reserved range info
    INSERT @Ranges
    (
        FirstNumber
       ,LastNumber
       ,OwnerID
    )
    SELECT
        CASE
            WHEN FirstNumber < @StartNumber THEN @StartNumber
            ELSE FirstNumber
        END
       ,CASE
            WHEN LastNumber > @EndNumber THEN @EndNumber
            ELSE LastNumber
        END
       ,OwnerID
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_ranges"));
			writer.Write(@" WITH(NOLOCK)
    WHERE
            InstanceID = @NumeratorID
        AND (
                    (
                           FirstNumber >= @StartNumber
                       AND FirstNumber <= @EndNumber
                    )
                 OR (
                           LastNumber >= @StartNumber
                       AND LastNumber <= @EndNumber
                    )
            )
    ORDER BY FirstNumber ASC

    SELECT @Max = ISNULL(@@IDENTITY, 0), @Num = 1, @Bound = @StartNumber

    -- Insert free ranges
    WHILE @Num <= @Max
    BEGIN
        SELECT
            @LeftBound = FirstNumber
           ,@RightBound = LastNumber
        FROM @Ranges
        WHERE Num = @Num

        IF @Bound < @LeftBound
        BEGIN
            INSERT @Ranges
            (
                FirstNumber
               ,LastNumber
               ,OwnerID
            )
            VALUES
            (
                @Bound
               ,@LeftBound - 1
               ,NULL
            )
        END

        SET @Bound = @RightBound + 1
        SET @Num = @Num + 1
    END

    IF @Bound <= @EndNumber
    BEGIN
        INSERT @Ranges
        (
            FirstNumber
           ,LastNumber
           ,OwnerID
        )
        VALUES
        (
            @Bound
           ,@EndNumber
           ,NULL
        )
    END

    DECLARE @Zones TABLE
    (
        ID uniqueidentifier
    )

    -- Fetch affected zones
    INSERT @Zones (ID)
    SELECT RowID
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_zones"));
			writer.Write(@" WITH(NOLOCK)
    WHERE
            InstanceID = @NumeratorID
        AND ZoneName = ISNULL(@Zone, ZoneName)

    -- Remove old info from Free Ranges table
    DELETE tFree
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_freeranges"));
			writer.Write(@" tFree WITH(ROWLOCK)
    JOIN @Zones tZones ON tFree.ParentRowID = tZones.ID
    WHERE
            tFree.FirstNumber >= @StartNumber
        AND tFree.LastNumber <= @EndNumber

    -- Modify boundaries of intersected ranges
    UPDATE tFree
    SET LastNumber = @StartNumber - 1
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_freeranges"));
			writer.Write(@" tFree WITH(ROWLOCK)
    JOIN @Zones tZones ON tFree.ParentRowID = tZones.ID
    WHERE
            tFree.FirstNumber < @StartNumber
        AND tFree.LastNumber >= @StartNumber
        AND tFree.LastNumber <= @EndNumber

    UPDATE tFree
    SET FirstNumber = @EndNumber + 1
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_freeranges"));
			writer.Write(@" tFree WITH(ROWLOCK)
    JOIN @Zones tZones ON tFree.ParentRowID = tZones.ID
    WHERE
            tFree.FirstNumber >= @StartNumber
        AND tFree.FirstNumber <= @EndNumber
        AND tFree.LastNumber > @EndNumber

    DECLARE @SplitRanges TABLE
    (
        ID uniqueidentifier PRIMARY KEY NOT NULL
       ,ZoneID uniqueidentifier NOT NULL
       ,FirstNumber int NOT NULL
       ,LastNumber int NOT NULL
       ,OwnerID uniqueidentifier NULL
    )

    INSERT @SplitRanges
    (
        ID
       ,ZoneID
       ,FirstNumber
       ,LastNumber
       ,OwnerID
    )
    SELECT
        tFree.RowID
       ,tFree.ParentRowID
       ,tFree.FirstNumber
       ,tFree.LastNumber
       ,tFree.OwnerID
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_freeranges"));
			writer.Write(@" tFree WITH(NOLOCK)
    JOIN @Zones tZones ON tFree.ParentRowID = tZones.ID
    WHERE
            tFree.FirstNumber < @StartNumber
        AND tFree.LastNumber > @EndNumber

    -- Split found old free ranges
    IF @@ROWCOUNT > 0
    BEGIN
        UPDATE tFree
        SET LastNumber = @StartNumber - 1
        FROM ");
			writer.Write(GetFullName("platform.numeratorcard_freeranges"));
			writer.Write(@" tFree WITH(ROWLOCK)
        JOIN @SplitRanges tSplit ON tFree.RowID = tSplit.ID

        INSERT ");
			writer.Write(GetFullName("platform.numeratorcard_freeranges"));
			writer.Write(@" WITH(ROWLOCK)
        (
            RowID
           ,InstanceID
           ,ParentRowID
           ,ParentTreeRowID
           ,FirstNumber
           ,LastNumber
           ,OwnerID
        )
        SELECT
            NEWID()
           ,@NumeratorID
           ,ZoneID
           ,'00000000-0000-0000-0000-000000000000'
           ,@EndNumber + 1
           ,LastNumber
           ,OwnerID
        FROM @SplitRanges
    END

    -- Save new free range info
    INSERT ");
			writer.Write(GetFullName("platform.numeratorcard_freeranges"));
			writer.Write(@" WITH(ROWLOCK)
    (
        RowID
       ,InstanceID
       ,ParentRowID
       ,ParentTreeRowID
       ,FirstNumber
       ,LastNumber
       ,OwnerID
    )
    SELECT
        NEWID()
       ,@NumeratorID
       ,tZones.ID
       ,'00000000-0000-0000-0000-000000000000'
       ,tRanges.FirstNumber
       ,tRanges.LastNumber
       ,tRanges.OwnerID
    FROM @Ranges tRanges
    CROSS JOIN @Zones tZones

    -- Remove busy numbers
    DELETE tBusy
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_busynumbers"));
			writer.Write(@" tBusy WITH(ROWLOCK)
    JOIN @Zones tZones ON tBusy.ParentRowID = tZones.ID
    WHERE
            tBusy.Number >= @StartNumber
        AND tBusy.Number <= @EndNumber
END

");

			}

			[GeneratedCode("StencilGenerator", "1.0.0.0")]
			private void num_release_number_id(TextWriter writer)
			{
			writer.Write(@"
-- @UserID uniqueidentifier
-- @SessionID uniqueidentifier
-- @NumeratorID uniqueidentifier
-- @NumberID uniqueidentifier
BEGIN
    SET NOCOUNT ON

    -- Check status if numerator specified
    IF @NumeratorID IS NOT NULL
    BEGIN
        DECLARE @Error int
        SELECT @Error = ");
			writer.Write(GetFullName("system.card_check_status"));
			writer.Write(@" (@UserID, @SessionID, @NumeratorID, 1)
        IF @Error <> 0
            RETURN @Error
    END

    DECLARE @Number int
    DECLARE @ZoneID uniqueidentifier

    -- Fetch number and zone id
    SELECT
        @Number = Number
       ,@ZoneID = ParentRowID
       ,@NumeratorID = InstanceID
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_busynumbers"));
			writer.Write(@" WITH(NOLOCK)
    WHERE RowID = @NumberID

    IF @@ROWCOUNT > 0
    BEGIN
        -- Fetch number owner
        DECLARE @OwnerID uniqueidentifier
        SELECT @OwnerID = OwnerID
        FROM ");
			writer.Write(GetFullName("platform.numeratorcard_ranges"));
			writer.Write(@" WITH(NOLOCK)
        WHERE
                InstanceID = @NumeratorID
            AND FirstNumber <= @Number
            AND LastNumber >= @Number

        -- Save free range info
        INSERT ");
			writer.Write(GetFullName("platform.numeratorcard_freeranges"));
			writer.Write(@" WITH(ROWLOCK)
        (
            RowID
           ,InstanceID
           ,ParentRowID
           ,ParentTreeRowID
           ,FirstNumber
           ,LastNumber
           ,OwnerID
        )
        VALUES
        (
            NEWID()
           ,@NumeratorID
           ,@ZoneID
           ,'00000000-0000-0000-0000-000000000000'
           ,@Number
           ,@Number
           ,@OwnerID
        )

        -- Remove busy number
        DELETE FROM ");
			writer.Write(GetFullName("platform.numeratorcard_busynumbers"));
			writer.Write(@" WITH(ROWLOCK)
        WHERE RowID = @NumberID
    END
END

");

			}

			[GeneratedCode("StencilGenerator", "1.0.0.0")]
			private void num_release_number_ids(TextWriter writer)
			{
			writer.Write(@"
-- no parameters
--
-- INPUT: TABLE #NumberIDs (
--     ID uniqueidentifier NOT NULL)
BEGIN
    SET NOCOUNT ON

    DECLARE @Numbers TABLE
    (
        ID uniqueidentifier NOT NULL
       ,NumeratorID uniqueidentifier NOT NULL
       ,ZoneID uniqueidentifier NOT NULL
       ,Number int NOT NULL
       ,OwnerID uniqueidentifier NULL
    )

    DECLARE @Number int
    DECLARE @ZoneID uniqueidentifier

    -- Fetch number and zone id
    INSERT @Numbers
    (
        ID
       ,NumeratorID
       ,ZoneID
       ,Number
    )
    SELECT
        tBusy.RowID
       ,tBusy.InstanceID
       ,tBusy.ParentRowID
       ,tBusy.Number
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_busynumbers"));
			writer.Write(@" tBusy WITH(NOLOCK)
    JOIN ");
			writer.Write(GetTempTableName("NumberIDs"));
			writer.Write(@" tIDs ON tBusy.RowID = tIDs.ID

    -- Fetch number owner
    UPDATE tNumbers
    SET OwnerID = tRanges.OwnerID
    FROM @Numbers tNumbers
    JOIN ");
			writer.Write(GetFullName("platform.numeratorcard_ranges"));
			writer.Write(@" tRanges WITH(NOLOCK)
        ON
        (
                tRanges.InstanceID = tNumbers.NumeratorID
            AND tRanges.FirstNumber <= tNumbers.Number
            AND tRanges.LastNumber >= tNumbers.Number
        )

    -- Save free ranges info
    INSERT ");
			writer.Write(GetFullName("platform.numeratorcard_freeranges"));
			writer.Write(@" WITH(ROWLOCK)
    (
        RowID
       ,InstanceID
       ,ParentRowID
       ,ParentTreeRowID
       ,FirstNumber
       ,LastNumber
       ,OwnerID
    )
    SELECT
        NEWID()
       ,NumeratorID
       ,ZoneID
       ,'00000000-0000-0000-0000-000000000000'
       ,Number
       ,Number
       ,OwnerID
    FROM @Numbers

    -- Remove busy numbers
    DELETE tBusy
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_busynumbers"));
			writer.Write(@" tBusy WITH(ROWLOCK)
    JOIN @Numbers tNumbers ON tBusy.RowID = tNumbers.ID
END

");

			}

			[GeneratedCode("StencilGenerator", "1.0.0.0")]
			private void num_set_range_boundaries(TextWriter writer)
			{
			writer.Write(@"
-- @RangeID uniqueidentifier
BEGIN
    SET NOCOUNT ON

    DECLARE @NumeratorID uniqueidentifier
    DECLARE @OwnerID uniqueidentifier
    DECLARE @FirstNumber int
    DECLARE @LastNumber int

    SELECT
        @NumeratorID = InstanceID
       ,@FirstNumber = FirstNumber
       ,@LastNumber = LastNumber
       ,@OwnerID = OwnerID
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_ranges"));
			writer.Write(@" WITH(NOLOCK)
    WHERE RowID = @RangeID

    UPDATE tFree
    SET OwnerID = @OwnerID
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_freeranges"));
			writer.Write(@" tFree WITH(ROWLOCK)
    WHERE
            tFree.InstanceID = @NumeratorID
        AND tFree.FirstNumber >= @FirstNumber
        AND tFree.LastNumber <= @LastNumber

    DECLARE @NewRanges TABLE
    (
        ZoneID uniqueidentifier
       ,FirstNumber int
       ,LastNumber int
    )

    DECLARE @FreeRanges TABLE
    (
        ID uniqueidentifier
       ,ZoneID uniqueidentifier
       ,FirstNumber int
       ,LastNumber int
       ,Type int
       ,OwnerID uniqueidentifier
    )

    INSERT @FreeRanges
    (
        ID
       ,ZoneID
       ,FirstNumber
       ,LastNumber
       ,Type
       ,OwnerID
    )
    SELECT
        RowID
       ,ParentRowID
       ,FirstNumber
       ,LastNumber
       ,CASE
            WHEN FirstNumber < @FirstNumber AND LastNumber > @LastNumber THEN 3 -- Range inside
            WHEN FirstNumber < @FirstNumber AND LastNumber <= @LastNumber THEN 2 -- Left range boundary inside
            WHEN FirstNumber >= @FirstNumber AND LastNumber > @LastNumber THEN 1 -- Right range boundary inside
            ELSE 0 -- Range equal to free range (already processed)
        END
       ,OwnerID
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_freeranges"));
			writer.Write(@" WITH(NOLOCK)
    WHERE
            InstanceID = @NumeratorID
        AND (
                    (
                            FirstNumber <= @FirstNumber
                        AND LastNumber >= @FirstNumber
                    )
                 OR (
                            FirstNumber <= @LastNumber
                        AND LastNumber >= @LastNumber
                    )
            )

    INSERT @NewRanges
    (
        ZoneID
       ,FirstNumber
       ,LastNumber
    )
    SELECT
        ZoneID
       ,CASE
            WHEN Type = 1 THEN FirstNumber
            WHEN Type = 2 OR Type = 3 THEN @FirstNumber
        END
       ,CASE
            WHEN Type = 1 OR Type = 3 THEN @LastNumber
            WHEN Type = 2 THEN LastNumber
        END
    FROM @FreeRanges
    WHERE Type <> 0

    -- Update intersected ranges
    UPDATE tFree
    SET
        FirstNumber = CASE
                            WHEN tRanges.Type = 1 THEN @LastNumber + 1
                            ELSE tFree.FirstNumber
                        END
       ,LastNumber = CASE
                            WHEN tRanges.Type = 2 THEN @FirstNumber - 1
                            ELSE tFree.LastNumber
                       END
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_freeranges"));
			writer.Write(@" tFree WITH(ROWLOCK)
    JOIN @FreeRanges tRanges ON tFree.RowID = tRanges.ID
    WHERE tRanges.Type IN (1,2)

    -- Remove processed items
    DELETE @FreeRanges
    WHERE Type IN (0,1,2)

    -- Process split ranges (type 3)
    IF EXISTS(SELECT ID FROM @FreeRanges)
    BEGIN
        UPDATE tFree
        SET LastNumber = @FirstNumber - 1
        FROM ");
			writer.Write(GetFullName("platform.numeratorcard_freeranges"));
			writer.Write(@" tFree WITH(ROWLOCK)
        JOIN @FreeRanges tRanges ON tFree.RowID = tRanges.ID

        INSERT ");
			writer.Write(GetFullName("platform.numeratorcard_freeranges"));
			writer.Write(@" WITH(ROWLOCK)
        (
            RowID
           ,InstanceID
           ,ParentRowID
           ,ParentTreeRowID
           ,FirstNumber
           ,LastNumber
           ,OwnerID
        )
        SELECT
            NEWID()
           ,@NumeratorID
           ,ZoneID
           ,'00000000-0000-0000-0000-000000000000'
           ,@LastNumber + 1
           ,LastNumber
           ,OwnerID
        FROM @FreeRanges
    END

    -- Insert new free ranges
    INSERT ");
			writer.Write(GetFullName("platform.numeratorcard_freeranges"));
			writer.Write(@" WITH(ROWLOCK)
    (
        RowID
       ,InstanceID
       ,ParentRowID
       ,ParentTreeRowID
       ,FirstNumber
       ,LastNumber
       ,OwnerID
    )
    SELECT
        NEWID()
       ,@NumeratorID
       ,ZoneID
       ,'00000000-0000-0000-0000-000000000000'
       ,FirstNumber
       ,LastNumber
       ,@OwnerID
    FROM @NewRanges
END

");

			}

			[GeneratedCode("StencilGenerator", "1.0.0.0")]
			private void num_set_range_owner(TextWriter writer)
			{
			writer.Write(@"
-- @RangeID uniqueidentifier
-- @OwnerID uniqueidentifier
BEGIN
    SET NOCOUNT ON

    DECLARE @NumeratorID uniqueidentifier
    DECLARE @FirstNumber int
    DECLARE @LastNumber int

    SELECT
        @NumeratorID = InstanceID
       ,@FirstNumber = FirstNumber
       ,@LastNumber = LastNumber
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_ranges"));
			writer.Write(@" WITH(NOLOCK)
    WHERE RowID = @RangeID

    UPDATE tFree
    SET OwnerID = @OwnerID
    FROM ");
			writer.Write(GetFullName("platform.numeratorcard_freeranges"));
			writer.Write(@" tFree WITH(ROWLOCK)
    WHERE
            tFree.InstanceID = @NumeratorID
        AND tFree.FirstNumber >= @FirstNumber
        AND tFree.FirstNumber <= @LastNumber
END
");

			}

			#endregion
			#region Generated from /global/include/platform_folders.sql

			[GeneratedCode("StencilGenerator", "1.0.0.0")]
			private void folder_copy(TextWriter writer)
			{
			writer.Write(@"
-- @UserID uniqueidentifier
-- @FolderID uniqueidentifier
-- @NewParentFolderID uniqueidentifier
-- @NewFolderName nvarchar(256) = NULL
-- @NewFolderID uniqueidentifier = NULL OUTPUT
BEGIN
    SET NOCOUNT ON

    IF @NewFolderID IS NULL
        SET @NewFolderID = NEWID()

    -- Copy folder under new parent
    INSERT ");
			writer.Write(GetFullName("platform.folderscard_folders"));
			writer.Write(@" WITH(ROWLOCK)
    (
        RowID
       ,InstanceID
       ,ParentRowID
       ,ParentTreeRowID
       ,SDID
       ,Name
       ,Type
       ,[DefaultStyle]
       ,[PropCardID]
       ,[Url]
       ,[AllowedStyles]
       ,Deleted
       ,[IconRef]
       ,[Restrictions]
       ,[DefaultViewID]
       ,[DefaultTemplateID]
       ,[RefID]
       ,[ViewCyclingEnabled]
       ,[ViewCycleCount]
       ,Flags
       ,RefreshTimeout
       ,ExtTypeID
       ,NameUID
    )
    SELECT
        @NewFolderID
       ,InstanceID
       ,ParentRowID
       ,@NewParentFolderID
       ,SDID
       ,");
			writer.Write(GetFullName("platform.folder_get_unique_name"));
			writer.Write(@"(@NewParentFolderID, ISNULL(@NewFolderName, Name))
       ,Type
       ,[DefaultStyle]
       ,[PropCardID]
       ,[Url]
       ,[AllowedStyles]
       ,Deleted
       ,[IconRef]
       ,[Restrictions]
       ,[DefaultViewID]
       ,[DefaultTemplateID]
       ,[RefID]
       ,[ViewCyclingEnabled]
       ,[ViewCycleCount]
       ,Flags
       ,RefreshTimeout
       ,ExtTypeID
       ,NULL
    FROM ");
			writer.Write(GetFullName("platform.folderscard_folders"));
			writer.Write(@" WITH(NOLOCK)
    WHERE RowID = @FolderID

    -- Copy folder links
    INSERT ");
			writer.Write(GetFullName("system.links"));
			writer.Write(@" WITH(ROWLOCK)
    (
        RowID
       ,FieldID
       ,SourceCardID
       ,DestinationCardID
       ,Type
    )
    SELECT
        @NewFolderID
       ,FieldID
       ,SourceCardID
       ,DestinationCardID
       ,Type
    FROM ");
			writer.Write(GetFullName("system.links"));
			writer.Write(@" WITH(NOLOCK)
    WHERE RowID = @FolderID

    -- Populate shortcuts table
    DECLARE @Shortcuts TABLE
    (
        RowID uniqueidentifier NOT NULL
       ,CardID uniqueidentifier NULL
    )

    INSERT @Shortcuts
    (
       RowID
      ,CardID
    )
    SELECT
       RowID
      ,ISNULL(CardID, [HardCardID])
    FROM ");
			writer.Write(GetFullName("platform.folderscard_shortcuts"));
			writer.Write(@"
    WHERE ParentRowID = @FolderID

    -- Delete invalid shortcuts
    DELETE tShCard
    FROM @Shortcuts tShCard
    LEFT JOIN ");
			writer.Write(GetFullName("system.view_instances"));
			writer.Write(@" tInst WITH(NOLOCK) ON tInst.InstanceID = tShCard.CardID
    WHERE tInst.InstanceID IS NULL

    -- Copy shortcuts
    INSERT ");
			writer.Write(GetFullName("platform.folderscard_shortcuts"));
			writer.Write(@" WITH(ROWLOCK)
    (
        RowID
       ,InstanceID
       ,ParentRowID
       ,ParentTreeRowID
       ,CardID
       ,[HardCardID]
       ,[Mode]
       ,Description
       ,Deleted
       ,[Recalled]
       ,CreationDateTime
       ,[HardCardIDUID]
    )
    SELECT
        NEWID()
       ,tSh.InstanceID
       ,@NewFolderID
       ,tSh.ParentTreeRowID
       ,tShCard.CardID
       ,NULL
       ,tSh.[Mode]
       ,tSh.Description
       ,tSh.Deleted
       ,tSh.[Recalled]
       ,GETDATE()
       ,NEWID()
    FROM ");
			writer.Write(GetFullName("platform.folderscard_shortcuts"));
			writer.Write(@" tSh WITH(NOLOCK)
    JOIN @Shortcuts tShCard ON tShCard.RowID = tSh.RowID

    -- Copy shortcut links
    INSERT ");
			writer.Write(GetFullName("system.links"));
			writer.Write(@" WITH(ROWLOCK)
    (
        RowID
       ,FieldID
       ,SourceCardID
       ,DestinationCardID
       ,Type
    )
    SELECT
        RowID
       ,'7C27638E-204A-4175-982F-EDE1AF6DE48B'
       ,InstanceID
       ,CardID
       ,4   -- Auto
    FROM ");
			writer.Write(GetFullName("platform.folderscard_shortcuts"));
			writer.Write(@" WITH(NOLOCK)
    WHERE
            ParentRowID = @NewFolderID
        AND CardID IS NOT NULL

    -- Copy allowed types
    INSERT ");
			writer.Write(GetFullName("platform.folderscard_allowedtypes"));
			writer.Write(@" WITH(ROWLOCK)
    (
        RowID
       ,InstanceID
       ,ParentRowID
       ,ParentTreeRowID
       ,TypeID
       ,AccessID
    )
    SELECT
        NEWID()
       ,InstanceID
       ,@NewFolderID
       ,ParentTreeRowID
       ,TypeID
       ,AccessID
    FROM ");
			writer.Write(GetFullName("platform.folderscard_allowedtypes"));
			writer.Write(@" WITH(ROWLOCK)
    WHERE ParentRowID = @FolderID

    -- Copy allowed views
    INSERT ");
			writer.Write(GetFullName("platform.folderscard_allowedviews"));
			writer.Write(@" WITH(ROWLOCK)
    (
        RowID
       ,InstanceID
       ,ParentRowID
       ,ParentTreeRowID
       ,[ViewID]
       ,AccessID
    )
    SELECT
        NEWID()
       ,InstanceID
       ,@NewFolderID
       ,ParentTreeRowID
       ,[ViewID]
       ,AccessID
    FROM ");
			writer.Write(GetFullName("platform.folderscard_allowedviews"));
			writer.Write(@" WITH(ROWLOCK)
    WHERE ParentRowID = @FolderID

    -- Copy allowed templates
    INSERT ");
			writer.Write(GetFullName("platform.folderscard_allowedtemplates"));
			writer.Write(@" WITH(ROWLOCK)
    (
        RowID
       ,InstanceID
       ,ParentRowID
       ,ParentTreeRowID
       ,[TemplateID]
    )
    SELECT
        NEWID()
       ,InstanceID
       ,@NewFolderID
       ,ParentTreeRowID
       ,[TemplateID]
    FROM ");
			writer.Write(GetFullName("platform.folderscard_allowedtemplates"));
			writer.Write(@" WITH(ROWLOCK)
    WHERE ParentRowID = @FolderID

    -- Copy saved parameters
    INSERT ");
			writer.Write(GetFullName("platform.folderscard_savedparameters"));
			writer.Write(@" WITH(ROWLOCK)
    (
        RowID
       ,InstanceID
       ,ParentRowID
       ,ParentTreeRowID
       ,[ParameterID]
       ,Flags
       ,[Value]
    )
    SELECT
        NEWID()
       ,InstanceID
       ,@NewFolderID
       ,ParentTreeRowID
       ,[ParameterID]
       ,Flags
       ,[Value]
    FROM ");
			writer.Write(GetFullName("platform.folderscard_savedparameters"));
			writer.Write(@" WITH(ROWLOCK)
    WHERE ParentRowID = @FolderID

	-- Copy allowed subtypes
    INSERT ");
			writer.Write(GetFullName("platform.folderscard_allowedsubtypes"));
			writer.Write(@" WITH(ROWLOCK)
    (
        RowID
       ,InstanceID
       ,ParentRowID
       ,ParentTreeRowID
       ,SubTypeID
       ,AccessID
    )
    SELECT
        NEWID()
       ,InstanceID
       ,@NewFolderID
       ,ParentTreeRowID
       ,SubTypeID
       ,AccessID
    FROM ");
			writer.Write(GetFullName("platform.folderscard_allowedsubtypes"));
			writer.Write(@" WITH(ROWLOCK)
    WHERE ParentRowID = @FolderID
    
    -- Fetch folder Instance ID
    DECLARE @InstanceID AS uniqueidentifier
    SELECT @InstanceID = InstanceID
    FROM ");
			writer.Write(GetFullName("platform.folderscard_folders"));
			writer.Write(@" WITH(NOLOCK)
    WHERE RowID = @FolderID

    EXEC ");
			writer.Write(GetFullName("system.card_changed"));
			writer.Write(@" @UserID, @InstanceID
END

");

			}

			[GeneratedCode("StencilGenerator", "1.0.0.0")]
			private void folder_delete(TextWriter writer)
			{
			writer.Write(@"
-- @UserID uniqueidentifier
-- @FolderID uniqueidentifier
BEGIN
    SET NOCOUNT ON

    DECLARE @Folders TABLE (RowID uniqueidentifier PRIMARY KEY)

    INSERT @Folders (RowID)
    SELECT RowID
    FROM ");
			writer.Write(GetFuncName("row_get_child_ids", GetGuid("FE27631D-EEEA-4E2E-A04C-D4351282FB55")));
			writer.Write(@"(@FolderID, 1, 0)

    UPDATE ");
			writer.Write(GetFullName("platform.folderscard_folders"));
			writer.Write(@" WITH(ROWLOCK)
    SET Deleted = 1
    FROM ");
			writer.Write(GetFullName("platform.folderscard_folders"));
			writer.Write(@" tFolders WITH(ROWLOCK)
    JOIN @Folders tSelected ON tFolders.RowID = tSelected.RowID

    UPDATE ");
			writer.Write(GetFullName("platform.folderscard_shortcuts"));
			writer.Write(@" WITH(ROWLOCK)
    SET Deleted = 1
    FROM ");
			writer.Write(GetFullName("platform.folderscard_shortcuts"));
			writer.Write(@" tFolders WITH(ROWLOCK)
    JOIN @Folders tSelected ON tFolders.ParentRowID = tSelected.RowID

    DECLARE @InstanceID AS uniqueidentifier

    SELECT @InstanceID = InstanceID
    FROM ");
			writer.Write(GetFullName("platform.folderscard_folders"));
			writer.Write(@" WITH(NOLOCK)
    WHERE RowID = @FolderID

    EXECUTE ");
			writer.Write(GetFullName("system.card_changed"));
			writer.Write(@" @UserID, @InstanceID
END

");

			}

			[GeneratedCode("StencilGenerator", "1.0.0.0")]
			private void folder_find_hardlink(TextWriter writer)
			{
			writer.Write(@"
-- @CardID uniqueidentifier
-- @ShortcutID uniqueidentifier = NULL OUTPUT
BEGIN
    SET NOCOUNT ON

    SELECT @ShortcutID = RowID
    FROM ");
			writer.Write(GetFullName("platform.folderscard_shortcuts"));
			writer.Write(@" WITH(NOLOCK)
    WHERE [HardCardID] = @CardID
END

");

			}

			[GeneratedCode("StencilGenerator", "1.0.0.0")]
			private void folder_find_shortcuts(TextWriter writer)
			{
			writer.Write(@"
-- @CardID uniqueidentifier
-- @Flags int = 6
BEGIN
    SET NOCOUNT ON

    SELECT
        shortcuts.RowID
       ,instances.SDID
    FROM ");
			writer.Write(GetFullName("platform.folderscard_shortcuts"));
			writer.Write(@" AS shortcuts WITH(NOLOCK)
	 JOIN ");
			writer.Write(GetFullName("system.instances"));
			writer.Write(@" AS instances WITH(NOLOCK) ON (shortcuts.[HardCardID] = instances.InstanceID) OR (shortcuts.[CardID] = instances.InstanceID)

    WHERE
           (shortcuts.[HardCardID] = @CardID AND (@Flags & 2) = 2) -- Fetch hard shortcuts
        OR (shortcuts.CardID = @CardID AND (@Flags & 4) = 4)     -- Fetch auto shortcuts
END

");

			}

			[GeneratedCode("StencilGenerator", "1.0.0.0")]
			private void folder_get_items_to_purge(TextWriter writer)
			{
			writer.Write(@"
-- @FolderID uniqueidentifier
-- @MaxDate datetime
-- @Recursive bit
BEGIN
    SET NOCOUNT ON

");
			if (IsVersionLower("9.0"))
			{
			writer.Write(@"
    DECLARE @Folders TABLE
    (
        ID uniqueidentifier
       ,ParentID uniqueidentifier
       ,Deleted bit
       ,Level int
    )

    DECLARE @Level int
    SET @Level = 1

    -- Init first level
    INSERT @Folders
    (
        ID
       ,ParentID
       ,Deleted
       ,Level
    )
    SELECT
        RowID
       ,'00000000-0000-0000-0000-000000000000'
       ,ISNULL(Deleted, 0)
       ,@Level
    FROM ");
			writer.Write(GetFullName("platform.folderscard_folders"));
			writer.Write(@" WITH(NOLOCK)
    WHERE RowID = @FolderID

    -- Fetch top deleted folders in each tree branch
    WHILE @@ROWCOUNT > 0 AND @Recursive = 1
    BEGIN
        SET @Level = @Level + 1

        INSERT @Folders
        (
            ID
           ,ParentID
           ,Deleted
           ,Level
        )
        SELECT
            tFld.RowID
           ,tFld.ParentTreeRowID
           ,ISNULL(tFld.Deleted, 0)
           ,@Level
        FROM ");
			writer.Write(GetFullName("platform.folderscard_folders"));
			writer.Write(@" tFld WITH(NOLOCK)
        JOIN @Folders tData ON tFld.ParentTreeRowID = tData.ID
        WHERE tData.Level = (@Level - 1)
    END
");
			}
			else
			{
			writer.Write(@"
    DECLARE @Folders TABLE
    (
        ID uniqueidentifier
       ,ParentID uniqueidentifier
       ,Deleted bit
       ,Level int
    );

    -- Fetch top deleted folders in each tree branch
    WITH Folders (ID, ParentID, Deleted, Level)
    AS
    (
        SELECT
            RowID
           ,CAST('00000000-0000-0000-0000-000000000000' AS uniqueidentifier)
           ,ISNULL(Deleted, 0)
           ,1
        FROM ");
			writer.Write(GetFullName("platform.folderscard_folders"));
			writer.Write(@" WITH(NOLOCK)
        WHERE RowID = @FolderID

        UNION ALL

        SELECT
            tFld.RowID
           ,tFld.ParentTreeRowID
           ,ISNULL(tFld.Deleted, 0)
           ,tData.Level + 1
        FROM ");
			writer.Write(GetFullName("platform.folderscard_folders"));
			writer.Write(@" tFld WITH(NOLOCK)
        JOIN Folders tData ON tFld.ParentTreeRowID = tData.ID
        WHERE tData.Deleted = 0 AND @Recursive = 1
    )
    INSERT @Folders
    (
        ID
       ,ParentID
       ,Deleted
       ,Level
    )
    SELECT
        ID
       ,ParentID
       ,Deleted
       ,Level
    FROM Folders
");
			}
			writer.Write(@"

    -- Get folders to delete
    SELECT
        ID [FolderID]
       ,ParentID [ParentFolderID]
    FROM @Folders
    WHERE
           Deleted = 1
       AND ID <> @FolderID
    ORDER BY Level DESC

    -- Get shortcuts to remove
    SELECT
        tSh.RowID ShortcutID
       ,tSh.ParentRowID [ParentFolderID]
    FROM ");
			writer.Write(GetFullName("platform.folderscard_shortcuts"));
			writer.Write(@" tSh WITH(NOLOCK)
    JOIN @Folders tData ON tSh.ParentRowID = tData.ID
    JOIN ");
			writer.Write(GetFullName("system.view_instances"));
			writer.Write(@" tInst WITH(NOLOCK) ON (tSh.CardID = tInst.InstanceID OR tSh.[HardCardID] = tInst.InstanceID)
    JOIN ");
			writer.Write(GetFullName("system.instances_date"));
			writer.Write(@" tDate WITH(NOLOCK) ON tDate.InstanceID = tInst.InstanceID
    WHERE
            (tSh.CardID IS NOT NULL AND tSh.Deleted = 1)
         OR (tSh.[HardCardID] IS NOT NULL AND tInst.Deleted = 1 AND tDate.ChangeDateTime < @MaxDate)

END
");

			}

			[GeneratedCode("StencilGenerator", "1.0.0.0")]
			private void folder_get_path(TextWriter writer)
			{
			writer.Write(@"
-- @ID uniqueidentifier
-- @InputType int
-- RETURNS nvarchar(512)
BEGIN
    DECLARE @Path nvarchar(512)
    DECLARE @ParentFolderID uniqueidentifier

    -- Fetch initial folder name and its parent
    IF @InputType = 0 -- Shortcut id
        SELECT
            @ParentFolderID = tFold.ParentTreeRowID
           ,@Path = ISNULL(tFold.Name, N'')
        FROM ");
			writer.Write(GetFullName("platform.folderscard_folders"));
			writer.Write(@" tFold WITH(NOLOCK)
        JOIN ");
			writer.Write(GetFullName("platform.folderscard_shortcuts"));
			writer.Write(@" tSh WITH(NOLOCK) ON tSh.ParentRowID = tFold.RowID
        WHERE tSh.RowID = @ID
    ELSE IF @InputType = 1 -- Hard card id
        SELECT
            @ParentFolderID = tFold.ParentTreeRowID
           ,@Path = ISNULL(tFold.Name, N'')
        FROM ");
			writer.Write(GetFullName("platform.folderscard_folders"));
			writer.Write(@" tFold WITH(NOLOCK)
        JOIN ");
			writer.Write(GetFullName("platform.folderscard_shortcuts"));
			writer.Write(@" tSh WITH(NOLOCK) ON tSh.ParentRowID = tFold.RowID
        WHERE tSh.[HardCardID] = @ID

    -- Iterate through folder tree until root folder
    WHILE (@@ROWCOUNT > 0 AND @ParentFolderID <> '00000000-0000-0000-0000-000000000000')
    BEGIN
        SELECT
            @ParentFolderID = ParentTreeRowID
           ,@Path = ISNULL(Name, N'') + N'\' + @Path
        FROM ");
			writer.Write(GetFullName("platform.folderscard_folders"));
			writer.Write(@" WITH(NOLOCK)
        WHERE RowID = @ParentFolderID
    END

    RETURN @Path
END

");

			}

			[GeneratedCode("StencilGenerator", "1.0.0.0")]
			private void folder_get_unique_name(TextWriter writer)
			{
			writer.Write(@"
-- @ParentFolderID uniqueidentifier
-- @Template nvarchar(256)
-- RETURNS nvarchar(256)
BEGIN
    DECLARE @Name nvarchar(256)
    DECLARE @Num int
    DECLARE @Success bit

    SELECT
        @Name = @Template
       ,@Num = 1
       ,@Success = 0

    WHILE @Num <= 100
    BEGIN
        -- Check if subtree has folder with target name
        IF NOT EXISTS(SELECT RowID
                      FROM ");
			writer.Write(GetFullName("platform.folderscard_folders"));
			writer.Write(@" WITH(NOLOCK)
                      WHERE ParentTreeRowID = @ParentFolderID
                        AND Name = @Name)
        BEGIN
            SET @Success = 1
            BREAK
        END

        -- Generate new name
        SELECT
            @Name = @Template + CAST(@Num AS nvarchar(10))
           ,@Num = @Num + 1
    END

    IF @Success = 0
    BEGIN
        -- Append last timestamp value from folder table for uniqueness
        -- Use of GETDATE(), NEWID(), @@DBTS functions are prohibited in Sql 2000
        SELECT TOP 1 @Name = @Template + CAST(CAST(SysRowTimestamp AS bigint) AS nvarchar(20))
        FROM ");
			writer.Write(GetFullName("platform.folderscard_folders"));
			writer.Write(@" WITH(NOLOCK)
        ORDER BY SysRowTimestamp DESC
    END

    RETURN @Name
END

");

			}

			[GeneratedCode("StencilGenerator", "1.0.0.0")]
			private void folder_get_unread_count(TextWriter writer)
			{
			writer.Write(@"
-- @UserID uniqueidentifier
-- @FolderID uniqueidentifier
-- @IncludeArchived bit
BEGIN
    SET NOCOUNT ON

    IF @IncludeArchived = 1
    BEGIN
        SELECT tInst.SDID
        FROM ");
			writer.Write(GetFullName("platform.folderscard_shortcuts"));
			writer.Write(@" tShortcuts WITH(NOLOCK)
        JOIN ");
			writer.Write(GetFullName("system.view_instances"));
			writer.Write(@" tInst WITH(NOLOCK) ON (tShortcuts.CardID = tInst.InstanceID) OR (tShortcuts.[HardCardID] = tInst.InstanceID)
        JOIN ");
			writer.Write(GetFullName("system.carddefs"));
			writer.Write(@" tTypes WITH(NOLOCK) ON (tInst.CardTypeID = tTypes.CardTypeID)
        LEFT JOIN ");
			writer.Write(GetFullName("system.instances_read"));
			writer.Write(@" AS tInstRead WITH(NOLOCK) ON (tInstRead.InstanceID = tInst.InstanceID) AND (tInstRead.UserID = @UserID)
        WHERE (tShortcuts.ParentRowID = @FolderID)
            AND (ISNULL(tShortcuts.Deleted, 0) = 0)
            AND (ISNULL(tInst.Deleted, 0) = 0)
            AND (tInstRead.InstanceID IS NULL)
            AND (0 = tTypes.[Options] & 0x204)          -- Skip hidden and ""always read"" cards
    END
    ELSE
    BEGIN
        SELECT tInst.SDID
        FROM ");
			writer.Write(GetFullName("platform.folderscard_shortcuts"));
			writer.Write(@" tShortcuts WITH(NOLOCK)
        JOIN ");
			writer.Write(GetFullName("system.instances"));
			writer.Write(@" tInst WITH(NOLOCK) ON (tShortcuts.CardID = tInst.InstanceID) OR (tShortcuts.[HardCardID] = tInst.InstanceID)
        JOIN ");
			writer.Write(GetFullName("system.carddefs"));
			writer.Write(@" tTypes WITH(NOLOCK) ON (tInst.CardTypeID = tTypes.CardTypeID)
        LEFT JOIN ");
			writer.Write(GetFullName("system.instances_read"));
			writer.Write(@" AS tInstRead WITH(NOLOCK) ON (tInstRead.InstanceID = tInst.InstanceID) AND (tInstRead.UserID = @UserID)
        WHERE (tShortcuts.ParentRowID = @FolderID)
            AND (ISNULL(tShortcuts.Deleted, 0) = 0)
            AND (ISNULL(tInst.Deleted, 0) = 0)
            AND (tInstRead.InstanceID IS NULL)
            AND (0 = tTypes.[Options] & 0x204)          -- Skip hidden and ""always read"" cards
    END
END

");

			}

			[GeneratedCode("StencilGenerator", "1.0.0.0")]
			private void folder_make_hardlink(TextWriter writer)
			{
			writer.Write(@"
-- @UserID uniqueidentifier
-- @CardID uniqueidentifier
-- @ShortcutID uniqueidentifier
BEGIN
    SET NOCOUNT ON

    DECLARE @InstanceID AS uniqueidentifier
    DECLARE @LinkedCardID uniqueidentifier
    DECLARE @HardCardID uniqueidentifier

    SELECT @InstanceID = InstanceID, @LinkedCardID = CardID, @HardCardID = [HardCardID]
    FROM ");
			writer.Write(GetFullName("platform.folderscard_shortcuts"));
			writer.Write(@" WITH(NOLOCK)
    WHERE RowID = @ShortcutID

    IF @HardCardID IS NULL BEGIN
        IF @LinkedCardID <> @CardID
            RETURN 0x540 --Invalid card

        UPDATE ");
			writer.Write(GetFullName("platform.folderscard_shortcuts"));
			writer.Write(@" WITH(ROWLOCK)
        SET [HardCardID] = NULL, CardID = @CardID, [HardCardIDUID] = NEWID()
        WHERE (RowID <> @ShortcutID) AND ([HardCardID] = @CardID)

        UPDATE ");
			writer.Write(GetFullName("system.links"));
			writer.Write(@" WITH(ROWLOCK)
        SET
            FieldID = '7C27638E-204A-4175-982F-EDE1AF6DE48B'
           ,Type = 4  -- Auto
        WHERE
                DestinationCardID = @CardID
            AND FieldID = '9E346EAD-B131-48C4-8A81-E254F2942C7A'

        UPDATE ");
			writer.Write(GetFullName("platform.folderscard_shortcuts"));
			writer.Write(@" WITH(ROWLOCK)
        SET [HardCardID] = @CardID, CardID = NULL, [HardCardIDUID] = NULL
        WHERE RowID = @ShortcutID

        UPDATE ");
			writer.Write(GetFullName("system.links"));
			writer.Write(@" WITH(ROWLOCK)
        SET
            FieldID = '9E346EAD-B131-48C4-8A81-E254F2942C7A'
           ,Type = 2  -- Hard
        WHERE RowID = @ShortcutID

        EXECUTE ");
			writer.Write(GetFullName("system.card_changed"));
			writer.Write(@" @UserID, @InstanceID
    END
END

");

			}

			[GeneratedCode("StencilGenerator", "1.0.0.0")]
			private void folder_mark_all_read(TextWriter writer)
			{
			writer.Write(@"
-- @SessionID uniqueidentifier
-- @FolderID uniqueidentifier
-- @Read bit
BEGIN
    SET NOCOUNT ON

    DECLARE @Type int
    DECLARE @UserID uniqueidentifier
    DECLARE @Cards TABLE(CardID uniqueidentifier NULL)

    -- Fetch user id
    SELECT @UserID = UserID
    FROM ");
			writer.Write(GetFullName("system.sessions"));
			writer.Write(@" WITH(NOLOCK)
    WHERE SessionID = @SessionID

    -- Fetch folder type
    SELECT @Type = Type
    FROM ");
			writer.Write(GetFullName("platform.folderscard_folders"));
			writer.Write(@" WITH(NOLOCK)
    WHERE RowID = @FolderID

    IF @@ROWCOUNT = 0 RETURN

    IF @Type IN (4,16)
    BEGIN
        -- Fetch card ids for virtual and system folders
        INSERT @Cards(CardID)
        SELECT CardID
        FROM ");
			writer.Write(GetFullName("system.search_results"));
			writer.Write(@"
        WHERE
                ParentID = @FolderID
            AND SessionID = @SessionID
    END
    ELSE
    BEGIN
        -- Fetch card ids from shortcuts
        INSERT @Cards(CardID)
        SELECT DISTINCT ISNULL([HardCardID], CardID)
        FROM ");
			writer.Write(GetFullName("platform.folderscard_shortcuts"));
			writer.Write(@"
        WHERE ParentRowID = @FolderID
    END

    IF @Read = 1
    BEGIN
        -- Remove cards that already has read flag
        DELETE tCards
        FROM @Cards tCards
        JOIN ");
			writer.Write(GetFullName("system.instances_read"));
			writer.Write(@" tInstRead WITH(NOLOCK)
            ON (
                    tInstRead.InstanceID = tCards.CardID
                AND tInstRead.UserID = @UserID
               )

        -- Set read flag
        INSERT ");
			writer.Write(GetFullName("system.instances_read"));
			writer.Write(@" WITH(ROWLOCK)
        (
            InstanceID
           ,UserID
        )
        SELECT
            tCards.CardID
           ,@UserID
        FROM @Cards tCards
        JOIN ");
			writer.Write(GetFullName("system.instances"));
			writer.Write(@" tInst WITH(NOLOCK) ON tInst.InstanceID = tCards.CardID
        JOIN ");
			writer.Write(GetFullName("system.carddefs"));
			writer.Write(@" tDefs WITH(NOLOCK) ON tDefs.CardTypeID = tInst.CardTypeID
        WHERE tDefs.[Options] & 512 = 0
    END
    ELSE
    BEGIN
        -- Clear read flag
        DELETE tInstRead
        FROM ");
			writer.Write(GetFullName("system.instances_read"));
			writer.Write(@" tInstRead WITH(ROWLOCK)
        JOIN @Cards tCards
            ON (
                     tInstRead.InstanceID = tCards.CardID
                 AND tInstRead.UserID = @UserID
                )
    END
END

");

			}

			#endregion
			#region Generated from /global/assemblies/platform_cardLib.2008.sql

			[GeneratedCode("StencilGenerator", "1.0.0.0")]
			private void platform_cardLib(TextWriter writer)
			{
			writer.Write(@"
-------------------------------------------------------------------------------
-- Create root group in Saved Search Card
-------------------------------------------------------------------------------

--DB_LCID
DECLARE @DbLCID int
");
			if (GetLocaleId() == -1)
			{
				writer.Write(@"
SELECT @DbLCID = CAST(DATABASEPROPERTYEX(DB_NAME(), 'LCID') AS int)
");
			}
			else
			{
			writer.Write(@"
SELECT @DbLCID = ");
			writer.Write(GetLocaleId());
			writer.Write(@"
");
			}
			writer.Write(@"
--DB_LCID

-- Get system attributes of Saved Search Card dictionary
-- It is considered that dictionaries already created by install script
DECLARE @SavedSearchCardID uniqueidentifier
DECLARE @SavedSearchSDID uniqueidentifier

SELECT
    @SavedSearchCardID = InstanceID
   ,@SavedSearchSDID = SDID
FROM ");
			writer.Write(GetFullName("system.instances"));
			writer.Write(@" WITH(NOLOCK)
WHERE CardTypeID = '05E4BE46-6304-42A7-A780-FD07F7541AF0'

IF NOT @SavedSearchCardID IS NULL BEGIN
    IF NOT EXISTS(
         SELECT *
         FROM ");
			writer.Write(GetFullName("platform.savedsearchcard_groups"));
			writer.Write(@"
         WHERE RowID = 'EEEEEEEE-EEEE-0001-EEEE-000000000000')
    BEGIN
         -- Create root group
         INSERT ");
			writer.Write(GetFullName("platform.savedsearchcard_groups"));
			writer.Write(@" (
              RowID
             ,InstanceID
             ,ParentRowID
             ,ParentTreeRowID
             ,SDID
             ,Name
             ,NameUID
         )
         VALUES (
              'EEEEEEEE-EEEE-0001-EEEE-000000000000'
             ,@SavedSearchCardID
             ,'00000000-0000-0000-0000-000000000000'
             ,'00000000-0000-0000-0000-000000000000'
             ,@SavedSearchSDID
             ,CASE @DbLCID
                    WHEN 1049 THEN N'Запросы'
                    ELSE N'Queries'
              END
             ,NULL
         )
    END

    IF NOT EXISTS(
         SELECT *
         FROM ");
			writer.Write(GetFullName("platform.savedsearchcard_groups"));
			writer.Write(@"
         WHERE RowID = 'EEEEEEEE-EEEE-0002-EEEE-000000000000')
    BEGIN
         -- Create Categories group
         INSERT ");
			writer.Write(GetFullName("platform.savedsearchcard_groups"));
			writer.Write(@" (
              RowID
             ,InstanceID
             ,ParentRowID
             ,ParentTreeRowID
             ,SDID
             ,Name
             ,NameUID
         )
         VALUES (
              'EEEEEEEE-EEEE-0002-EEEE-000000000000'
             ,@SavedSearchCardID
             ,'00000000-0000-0000-0000-000000000000'
             ,'EEEEEEEE-EEEE-0001-EEEE-000000000000'
             ,@SavedSearchSDID
             ,CASE @DbLCID
                    WHEN 1049 THEN N'Категории'
                    ELSE N'Categories'
              END
             ,NULL
         )
    END
END

--Delimiter
GO

-------------------------------------------------------------------------------
-- Create root group in Saved View Card
-------------------------------------------------------------------------------

--DB_LCID
DECLARE @DbLCID int
");
			if (GetLocaleId() == -1)
			{
				writer.Write(@"
SELECT @DbLCID = CAST(DATABASEPROPERTYEX(DB_NAME(), 'LCID') AS int)
");
			}
			else
			{
			writer.Write(@"
SELECT @DbLCID = ");
			writer.Write(GetLocaleId());
			writer.Write(@"
");
			}
			writer.Write(@"
--DB_LCID

-- Get system attributes of Saved View Card dictionary
-- It is considered that dictionaries already created by install script
DECLARE @SavedViewCardID uniqueidentifier
DECLARE @SavedViewSDID uniqueidentifier

SELECT
    @SavedViewCardID = InstanceID
   ,@SavedViewSDID = SDID
FROM ");
			writer.Write(GetFullName("system.instances"));
			writer.Write(@" WITH(NOLOCK)
WHERE CardTypeID = '17F8F0B3-7E93-45E9-B250-EED4E93F3FA3'

IF NOT EXISTS(
    SELECT *
    FROM ");
			writer.Write(GetFullName("platform.savedviewcard_groups"));
			writer.Write(@"
    WHERE RowID = 'DDDDDDDD-DDDD-0001-DDDD-000000000000')
BEGIN
    -- Create root group
    INSERT ");
			writer.Write(GetFullName("platform.savedviewcard_groups"));
			writer.Write(@"
    (
        RowID
       ,InstanceID
       ,ParentRowID
       ,ParentTreeRowID
       ,SDID
       ,Name
       ,NameUID
    )
    VALUES
    (
        'DDDDDDDD-DDDD-0001-DDDD-000000000000'
       ,@SavedViewCardID
       ,'00000000-0000-0000-0000-000000000000'
       ,'00000000-0000-0000-0000-000000000000'
       ,@SavedViewSDID
       ,CASE @DbLCID
            WHEN 1049 THEN N'Представления'
            ELSE N'Views'
        END
       ,NULL
    )
END

--Delimiter
GO

-------------------------------------------------------------------------------
-- Create system folders in Folder Card
-------------------------------------------------------------------------------

--DB_LCID
DECLARE @DbLCID int
");
			if (GetLocaleId() == -1)
			{
				writer.Write(@"
SELECT @DbLCID = CAST(DATABASEPROPERTYEX(DB_NAME(), 'LCID') AS int)
");
			}
			else
			{
			writer.Write(@"
SELECT @DbLCID = ");
			writer.Write(GetLocaleId());
			writer.Write(@"
");
			}
			writer.Write(@"
--DB_LCID

-- Get system attributes of Folder Card dictionary
-- It is considered that dictionaries already created by install script
DECLARE @FolderCardID uniqueidentifier
DECLARE @FolderSDID uniqueidentifier

SELECT
    @FolderCardID = InstanceID
   ,@FolderSDID = SDID
FROM ");
			writer.Write(GetFullName("system.instances"));
			writer.Write(@"  WITH(NOLOCK)
WHERE CardTypeID = 'DA86FABF-4DD7-4A86-B6FF-C58C24D12DE2'

IF NOT EXISTS(
    SELECT *
    FROM ");
			writer.Write(GetFullName("platform.folderscard_folders"));
			writer.Write(@"
    WHERE RowID = 'FFFFFFFF-FFFF-0001-FFFF-000000000000')
BEGIN
    -- Create cards folder
    INSERT ");
			writer.Write(GetFullName("platform.folderscard_folders"));
			writer.Write(@"
    (
        RowID
       ,InstanceID
       ,ParentRowID
       ,ParentTreeRowID
       ,SDID
       ,Name
       ,NameUID
       ,Type
       ,[DefaultStyle]
       ,[AllowedStyles]
    )
    VALUES
    (
        'FFFFFFFF-FFFF-0001-FFFF-000000000000'
       ,@FolderCardID
       ,'00000000-0000-0000-0000-000000000000'
       ,'00000000-0000-0000-0000-000000000000'
       ,@FolderSDID
       ,CASE @DbLCID
            WHEN 1049 THEN N'Карточки'
            ELSE N'Cards'
        END
       ,NULL
       ,16              -- System folder
       ,1               -- Folder view
       ,-1              -- All styles allowed
    )
END

IF NOT EXISTS(
    SELECT *
    FROM ");
			writer.Write(GetFullName("platform.folderscard_folders"));
			writer.Write(@"
    WHERE RowID = 'FFFFFFFF-FFFF-0002-FFFF-000000000000')
BEGIN
    -- Create references folder
    INSERT ");
			writer.Write(GetFullName("platform.folderscard_folders"));
			writer.Write(@"
    (
        RowID
       ,InstanceID
       ,ParentRowID
       ,ParentTreeRowID
       ,SDID
       ,Name
       ,NameUID
       ,Type
       ,[DefaultStyle]
       ,[AllowedStyles]
    )
    VALUES
    (
        'FFFFFFFF-FFFF-0002-FFFF-000000000000'
       ,@FolderCardID
       ,'00000000-0000-0000-0000-000000000000'
       ,'00000000-0000-0000-0000-000000000000'
       ,@FolderSDID
       ,CASE @DbLCID
            WHEN 1049 THEN N'Справочники'
            ELSE N'References'
        END
       ,NULL
       ,16              -- System folder
       ,1               -- Folder view
       ,-1              -- All styles allowed
    )
END

IF NOT EXISTS(
        SELECT *
        FROM ");
			writer.Write(GetFullName("platform.folderscard_folders"));
			writer.Write(@"
        WHERE RowID = 'FFFFFFFF-FFFF-0003-FFFF-000000000000')
BEGIN
    -- Create root folder
    INSERT ");
			writer.Write(GetFullName("platform.folderscard_folders"));
			writer.Write(@"
    (
        RowID
       ,InstanceID
       ,ParentRowID
       ,ParentTreeRowID
       ,SDID
       ,Name
       ,NameUID
       ,Type
       ,[DefaultStyle]
       ,[AllowedStyles]
    )
    VALUES
    (
        'FFFFFFFF-FFFF-0003-FFFF-000000000000'
       ,@FolderCardID
       ,'00000000-0000-0000-0000-000000000000'
       ,'00000000-0000-0000-0000-000000000000'
       ,@FolderSDID
       ,CASE @DbLCID
            WHEN 1049 THEN N'Папки'
            ELSE N'Folders'
        END
       ,NULL
       ,16              -- System folder
       ,1               -- Folder view
       ,-1              -- All styles allowed
    )
END

IF NOT EXISTS(
        SELECT *
        FROM ");
			writer.Write(GetFullName("platform.folderscard_folders"));
			writer.Write(@"
        WHERE RowID = 'FFFFFFFF-FFFF-0004-FFFF-000000000000')
BEGIN
    -- Create search results folder
    INSERT ");
			writer.Write(GetFullName("platform.folderscard_folders"));
			writer.Write(@"
    (
        RowID
       ,InstanceID
       ,ParentRowID
       ,ParentTreeRowID
       ,SDID
       ,Name
       ,NameUID
       ,Type
       ,[DefaultStyle]
       ,[AllowedStyles]
    )
    VALUES
    (
        'FFFFFFFF-FFFF-0004-FFFF-000000000000'
       ,@FolderCardID
       ,'00000000-0000-0000-0000-000000000000'
       ,'00000000-0000-0000-0000-000000000000'
       ,@FolderSDID
       ,CASE @DbLCID
            WHEN 1049 THEN N'Результаты поиска'
            ELSE N'Search Results'
        END
       ,NULL
       ,16              -- System folder
       ,1               -- Folder view
       ,-1              -- All styles allowed
    )
END

IF NOT EXISTS(
    SELECT *
    FROM ");
			writer.Write(GetFullName("platform.folderscard_folders"));
			writer.Write(@"
    WHERE RowID = 'FFFFFFFF-FFFF-0005-FFFF-000000000000')
BEGIN
    -- Create recycle bin folder
    INSERT ");
			writer.Write(GetFullName("platform.folderscard_folders"));
			writer.Write(@"
    (
        RowID
       ,InstanceID
       ,ParentRowID
       ,ParentTreeRowID
       ,SDID
       ,Name
       ,NameUID
       ,Type
       ,[DefaultStyle]
       ,[AllowedStyles]
    )
    VALUES
    (
        'FFFFFFFF-FFFF-0005-FFFF-000000000000'
       ,@FolderCardID
       ,'00000000-0000-0000-0000-000000000000'
       ,'00000000-0000-0000-0000-000000000000'
       ,@FolderSDID
       ,CASE @DbLCID
            WHEN 1049 THEN N'Корзина'
            ELSE N'Recycle Bin'
        END
       ,NULL
       ,16              -- System folder
       ,1               -- Folder view
       ,-1              -- All styles allowed
    )
END

IF NOT EXISTS(
    SELECT *
    FROM ");
			writer.Write(GetFullName("platform.folderscard_folders"));
			writer.Write(@"
    WHERE RowID = 'FFFFFFFF-FFFF-0006-FFFF-000000000000')
BEGIN
    -- Create replication root folder
    INSERT ");
			writer.Write(GetFullName("platform.folderscard_folders"));
			writer.Write(@"
    (
        RowID
       ,InstanceID
       ,ParentRowID
       ,ParentTreeRowID
       ,SDID
       ,Name
       ,NameUID
       ,Type
       ,[DefaultStyle]
       ,[AllowedStyles]
    )
    VALUES
    (
        'FFFFFFFF-FFFF-0006-FFFF-000000000000'
       ,@FolderCardID
       ,'00000000-0000-0000-0000-000000000000'
       ,'00000000-0000-0000-0000-000000000000'
       ,@FolderSDID
       ,CASE @DbLCID
            WHEN 1049 THEN N'Область репликации'
            ELSE N'Replication Area'
        END
       ,NULL
       ,16              -- System folder
       ,1               -- Folder view
       ,-1              -- All styles allowed
    )
END

--Delimiter
GO
");
			}
			#endregion
	}

	#endregion
}

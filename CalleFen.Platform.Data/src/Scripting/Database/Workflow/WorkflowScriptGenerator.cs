namespace CalleFen.Platform.Data.Scripting.Database.Workflow
{
    using System;
    using System.CodeDom.Compiler;
    using System.IO;
    using Metadata.DatabaseModel;
    
    internal sealed class WorkflowScriptGenerator : ScriptGeneratorBase
    {
        [GeneratedCode("StencilGenerator", "1.0.0.0")]
        private void workflow_check_constraints(System.IO.TextWriter writer)
        {
            writer.Write("\r\n-- @ProcessID uniqueidentifier\r\n-- @PassStateRowID uniqueidentifier\r\n-- @PreviousFunc" +
                    "tionID uniqueidentifier)\r\nBEGIN\r\n    IF NOT EXISTS (\r\n        SELECT TOP 1 Row" +
                    "ID\r\n        FROM ");
            writer.Write(this.GetFullName("workflow.process_constraints"));
            writer.Write("\r\n        WHERE ParentRowID = @PassStateRowID AND @PreviousFunctionID = Prev" +
                    "Function\r\n    )\r\n\r\n    INSERT ");
            writer.Write(this.GetFullName("workflow.process_constraints"));
            writer.Write(" (RowID, InstanceID, ParentRowID, ParentTreeRowID, PrevFunction)\r\n    VALUES" +
                    " (NEWID(),@ProcessID, @PassStateRowID, \'00000000-0000-0000-0000-000000000000\', " +
                    "@PreviousFunctionID)\r\nEND\r\n\r\n");
        }
        
        [GeneratedCode("StencilGenerator", "1.0.0.0")]
        private void workflow_check_process_log(System.IO.TextWriter writer)
        {
            writer.Write("\r\n--\t@ProcessID AS uniqueidentifier\r\nBEGIN\r\n\tDECLARE @ClearLogStrateg" +
                    "y AS int\r\n\tDECLARE @NextLogClearTime AS datetime\r\n\tDECLARE @LogLimit AS int\r\n" +
                    "\tDECLARE @ClearLogDaysCount AS int\r\n\r\n\tSELECT @ClearLogStrategy = [ClearLogStra" +
                    "tegy], @NextLogClearTime = [NextLogClearTime], @LogLimit = [LogLimit], @ClearLogDa" +
                    "ysCount = [ClearLogDaysCount]\r\n\tFROM ");
            writer.Write(this.GetFullName("workflow.process_maininfo"));
            writer.Write(" WITH(NOLOCK)\r\n\tWHERE [InstanceID] = @ProcessID\r\n\r\n\tIF ISNULL(@NextLogClearTim" +
                    "e, GETDATE()) <= GETDATE() AND @ClearLogStrategy IN (1,2) BEGIN\r\n\t\tIF @ClearLogS" +
                    "trategy = 1 BEGIN\r\n\t\t\tDECLARE @CutDate AS datetime\r\n\t\t\tSET @CutDate = DATEADD(day" +
                    ", -@ClearLogDaysCount, GETDATE())\r\n\r\n\t\t\tDELETE ");
            writer.Write(this.GetFullName("workflow.process_log"));
            writer.Write(" WITH(ROWLOCK)\r\n\t\t\tWHERE [InstanceID] = @ProcessID AND [MessageDate] < @CutDate" +
                    "\r\n\r\n\t\tEND ELSE IF @ClearLogStrategy = 2 BEGIN\r\n\t\t\tDECLARE @Log TABLE(RowID un" +
                    "iqueidentifier, MessageDate datetime, MessageOrder int identity(1,1) )\r\n\r\n\t\t\tINSE" +
                    "RT INTO @Log\r\n\t\t\tSELECT [RowID], [MessageDate]\r\n\t\t\tFROM ");
            writer.Write(this.GetFullName("workflow.process_log"));
            writer.Write("\r\n\t\t\tWHERE [InstanceID] = @ProcessID\r\n\t\t\tORDER BY [MessageDate] DESC\r\n\r\n\t\t\tD" +
                    "ELETE\r\n\t\t\tFROM @Log\r\n\t\t\tWHERE MessageOrder <= @LogLimit\r\n\r\n\t\t\tDELETE ");
            writer.Write(this.GetFullName("workflow.process_log"));
            writer.Write("  WITH(ROWLOCK)\r\n\t\t\tFROM ");
            writer.Write(this.GetFullName("workflow.process_log"));
            writer.Write(" tLog\r\n\t\t\tJOIN @Log tDeletedLog ON tLog.[RowID] = tDeletedLog.[RowID]\r\n\r\n\t" +
                    "\tEND\r\n\r\n\t\tUPDATE ");
            writer.Write(this.GetFullName("workflow.process_maininfo"));
            writer.Write("\r\n\t\tSET [NextLogClearTime] = DATEADD(mi, 15, GETDATE())\r\n\t\tWHERE [InstanceID]" +
                    " = @ProcessID\r\n\tEND\r\nEND\r\n\r\n");
        }
        
        [GeneratedCode("StencilGenerator", "1.0.0.0")]
        private void workflow_clear_constraints(System.IO.TextWriter writer)
        {
            writer.Write("\r\n-- @PassStateRowID uniqueidentifier\r\nBEGIN\r\n    DELETE ");
            writer.Write(this.GetFullName("workflow.process_constraints"));
            writer.Write("\r\n    WHERE ParentRowID =  @PassStateRowID\r\nEND\r\n\r\n");
        }
        
        [GeneratedCode("StencilGenerator", "1.0.0.0")]
        private void workflow_create_pass(System.IO.TextWriter writer)
        {
            writer.Write("\r\n-- @InstanceID uniqueidentifier\r\n-- @FunctionRowID uniqueidentifier\r\n-- @State" +
                    " int\r\n-- @NextExecuteTime datetime\r\n-- @PassStateRowID uniqueidentifier = NU" +
                    "LL OUTPUT\r\nBEGIN\r\n    SET @PassStateRowID = NEWID()\r\n\r\n    DECLARE @PassStateID A" +
                    "S uniqueidentifier\r\n    SET @PassStateID = NEWID()\r\n\r\n    INSERT ");
            writer.Write(this.GetFullName("workflow.process_states"));
            writer.Write(" (RowID, InstanceID, ParentRowID, ParentTreeRowID, ID, [Pass], State, Execute" +
                    "Time, Data, [UseSparedData], [HasErrors], [HasWarnings])\r\n    SELECT @PassState" +
                    "RowID, @InstanceID, @FunctionRowID, \'00000000-0000-0000-0000-000000000000\',  @Pa" +
                    "ssStateID, 0, @State,  @NextExecuteTime, Data, UseSparedData, 0, 0\r\n    FROM ");
            writer.Write(this.GetFullName("workflow.process_functions"));
            writer.Write(" tFunctions WITH(NOLOCK)\r\n    WHERE tFunctions.RowID = @FunctionRowID\r\n\r\n    " +
                    "DECLARE @UseSparedData AS bit\r\n    SELECT @UseSparedData = [UseSparedData]\r\n  " +
                    "  FROM ");
            writer.Write(this.GetFullName("workflow.process_functions"));
            writer.Write(" tFunctions WITH(NOLOCK)\r\n    WHERE tFunctions.RowID = @FunctionRowID\r\n\r\n    " +
                    "IF @UseSparedData = 1 BEGIN\r\n        DECLARE @PassDataRowID AS uniqueidentifier" +
                    "\r\n        SET @PassDataRowID = NEWID()\r\n\r\n        INSERT ");
            writer.Write(this.GetFullName("workflow.process_passdata"));
            writer.Write(" (RowID, InstanceID, ParentRowID, ParentTreeRowID, Data )\r\n        SELECT  " +
                    "@PassDataRowID, @InstanceID, @PassStateRowID, \'00000000-0000-0000-0000-0000000000" +
                    "00\', Data\r\n        FROM ");
            writer.Write(this.GetFullName("workflow.process_functiondata"));
            writer.Write(" tFunctionsData WITH(NOLOCK)\r\n        WHERE tFunctionsData.ParentRowID = @Fun" +
                    "ctionRowID\r\n    END\r\nEND\r\n\r\n");
        }
        
        [GeneratedCode("StencilGenerator", "1.0.0.0")]
        private void workflow_detect_active_processes(System.IO.TextWriter writer)
        {
            writer.Write("\r\n-- @ChangeDateTime datetime\r\nBEGIN\r\n    SET @ChangeDateTime = DATEADD(mi, -2, @Cha" +
                    "ngeDateTime)\r\n\r\n    DECLARE @Now DATETIME\r\n    SET @Now = GETDATE()\r\n\r\n    DECLARE " +
                    "@InstanceIDs TABLE (InstanceID uniqueidentifier)\r\n\r\n    INSERT INTO @InstanceID" +
                    "s (InstanceID)\r\n    SELECT DISTINCT t0.InstanceID\r\n    FROM ");
            writer.Write(this.GetFullName("workflow.process_maininfo"));
            writer.Write(" AS t0 WITH(NOLOCK)\r\n    LEFT JOIN ");
            writer.Write(this.GetFullName("workflow.process_states"));
            writer.Write(" tPassStates WITH(NOLOCK) ON (tPassStates.InstanceID = t0.InstanceID)\r\n    LEFT" +
                    " JOIN ");
            writer.Write(this.GetFullName("workflow.process_functions"));
            writer.Write(" tFunctions WITH(NOLOCK) ON (tPassStates.ParentRowID = tFunctions.RowID)\r\n    L" +
                    "EFT JOIN ");
            writer.Write(this.GetFullName("system.instances_date"));
            writer.Write(" tInst1 WITH(NOLOCK) ON tFunctions.CardID = tInst1.InstanceID\r\n    LEFT JOIN" +
                    " ");
            writer.Write(this.GetFullName("system.instances_date"));
            writer.Write(" tInst2 WITH(NOLOCK) ON tFunctions.WeakCardID = tInst2.InstanceID\r\n    JOIN ");
            writer.Write(this.GetFullName("system.instances"));
            writer.Write(" tInst0 WITH(NOLOCK) ON t0.InstanceID = tInst0.InstanceID\r\n    WHERE (ISNULL(tI" +
                    "nst0.Deleted, 0) = 0) AND ((ISNULL(tInst0.Template, 0) = 0) AND (t0.State = 1))\r\n  " +
                    "  AND\r\n    (\r\n      -- Wait and execute datetime is less then now\r\n      ((tPassS" +
                    "tates.State = 1) AND (tPassStates.ExecuteTime <= @Now OR tPassStates.ExecuteTime " +
                    "IS NULL))\r\n\r\n      -- Active and execute datetime is less then now\r\n      OR (tPass" +
                    "States.State = 2 AND (tPassStates.ExecuteTime <= @Now OR tPassStates.ExecuteTime " +
                    "IS NULL))\r\n\r\n      -- Done\r\n      OR (tPassStates.State = 3)\r\n\r\n      --  Error\r\n  " +
                    "    OR (tPassStates.State = 5)\r\n\r\n      -- Waiting for changes in process\r\n      OR " +
                    "((tPassStates.State = 6) AND (NOT tPassStates.ExecuteTime IS NULL AND tPassStates" +
                    ".ExecuteTime <= @Now AND  tPassStates.ExecuteTime <> -2))\r\n\r\n      -- Waiting for " +
                    "changes in linked card\r\n      OR ((tPassStates.State = 7) AND ((tFunctions.CardID I" +
                    "S NULL OR tInst1.ChangeDateTime >= @ChangeDateTime) OR (NOT tPassStates.ExecuteTime" +
                    " IS NULL AND tPassStates.ExecuteTime <= @Now  AND  tPassStates.ExecuteTime <> -2)))" +
                    "\r\n\r\n      -- Waiting for changes in weakly-linked card\r\n      OR ((tPassStates.S" +
                    "tate = 8) AND ((tFunctions.WeakCardID IS NULL OR tInst2.ChangeDateTime >= @ChangeD" +
                    "ateTime) OR (NOT tPassStates.ExecuteTime IS NULL AND tPassStates.ExecuteTime <= @N" +
                    "ow AND  tPassStates.ExecuteTime <> -2)))\r\n    )\r\n\r\n    -- Selecting all active pro" +
                    "cesses which have changed tasks\r\n    INSERT INTO @InstanceIDs (InstanceID)\r\n    SE" +
                    "LECT DISTINCT t1.InstanceID\r\n    FROM ");
            writer.Write(this.GetFullName("system.instances"));
            writer.Write(" AS t0 WITH(NOLOCK)\r\n        JOIN ");
            writer.Write(this.GetFullName("system.instances_date"));
            writer.Write(" tDate WITH(NOLOCK) ON t0.InstanceID = tDate.InstanceID\r\n        JOIN ");
            writer.Write(this.GetFullName("takeoffice.workflowtask_maininfo"));
            writer.Write(" AS tTaskMain WITH(NOLOCK) ON tTaskMain.InstanceID = t0.InstanceID\r\n        JOI" +
                    "N ");
            writer.Write(this.GetFullName("system.instances"));
            writer.Write(" AS t1 WITH(NOLOCK) ON tTaskMain.ParentProcessID = t1.InstanceID AND (ISNULL(t" +
                    "1.Deleted, 0) = 0) AND (ISNULL(t1.Template, 0) = 0)\r\n        JOIN ");
            writer.Write(this.GetFullName("workflow.process_maininfo"));
            writer.Write(" AS tProcessMain WITH(NOLOCK) ON t1.InstanceID = tProcessMain.InstanceID AND" +
                    " tProcessMain.State = 1\r\n    WHERE (ISNULL(t0.Deleted, 0) = 0)\r\n      AND (tDate.Ch" +
                    "angeDateTime > @ChangeDateTime)\r\n      AND (t0.CardTypeID = \'F7E2090A-EEC3-4B51-" +
                    "B1BB-567D4A0117D6\')\r\n\r\n    -- Selecting all processes which have tasks with active " +
                    "offline performers\r\n    INSERT INTO @InstanceIDs (InstanceID)\r\n    SELECT DISTINC" +
                    "T tProcessMain.InstanceID\r\n    FROM ");
            writer.Write(this.GetFullName("takeoffice.workflowtask_currentperformers"));
            writer.Write(" AS tPerformers WITH(NOLOCK)\r\n         JOIN ");
            writer.Write(this.GetFullName("system.instances"));
            writer.Write(" AS t0 WITH(NOLOCK) ON tPerformers.InstanceID = t0.InstanceID AND (ISNULL(t0.D" +
                    "eleted, 0) = 0)\r\n         JOIN ");
            writer.Write(this.GetFullName("takeoffice.workflowtask_maininfo"));
            writer.Write(" AS tTaskMain WITH(NOLOCK) ON tTaskMain.InstanceID = tPerformers.InstanceID\r\n  " +
                    "       JOIN ");
            writer.Write(this.GetFullName("system.instances"));
            writer.Write(" AS t1 WITH(NOLOCK) ON tTaskMain.ParentProcessID = t1.InstanceID AND (ISNULL(t" +
                    "1.Deleted, 0) = 0) AND (ISNULL(t1.Template, 0) = 0)\r\n         JOIN ");
            writer.Write(this.GetFullName("workflow.process_maininfo"));
            writer.Write(" AS tProcessMain WITH(NOLOCK) ON t1.InstanceID = tProcessMain.InstanceID AND" +
                    " tProcessMain.State = 1\r\n    WHERE (tPerformers.[CurrentRoutingType] = 4 OR tPerforme" +
                    "rs.[CurrentRoutingType] = 6)\r\n\r\n    UPDATE t0 WITH(ROWLOCK)\r\n    SET t0.[ReadyToRun]" +
                    " = 1\r\n    FROM @InstanceIDs AS t1\r\n    JOIN ");
            writer.Write(this.GetFullName("workflow.process_maininfo"));
            writer.Write(" AS t0 ON t1.InstanceID = t0.InstanceID\r\n\r\n    UPDATE t0 WITH(ROWLOCK)\r\n   " +
                    " SET t0.ChangeDateTime = @Now\r\n    FROM @InstanceIDs AS t1\r\n    JOIN ");
            writer.Write(this.GetFullName("system.instances_date"));
            writer.Write(" AS t0 ON t1.InstanceID = t0.InstanceID\r\nEND\r\n\r\n");
        }
        
        [GeneratedCode("StencilGenerator", "1.0.0.0")]
        private void workflow_get_active_processes(System.IO.TextWriter writer)
        {
            writer.Write("\r\n-- @Priority int\r\n-- @MsecLowBound int\r\n-- @MsecUpperBound int\r\nBEGIN\r\n   " +
                    " SELECT DISTINCT t0.InstanceID AS ID\r\n    FROM ");
            writer.Write(this.GetFullName("workflow.process_maininfo"));
            writer.Write(" t0 WITH(NOLOCK)\r\n    JOIN ");
            writer.Write(this.GetFullName("system.instances"));
            writer.Write(" tInst0 WITH(NOLOCK) ON t0.InstanceID = tInst0.InstanceID\r\n    JOIN ");
            writer.Write(this.GetFullName("system.instances_date"));
            writer.Write(" tDate0 WITH(NOLOCK) ON t0.InstanceID = tDate0.InstanceID\r\n    WHERE (ISNULL(t" +
                    "Inst0.Deleted, 0) = 0) AND (ISNULL(tInst0.Template, 0) = 0) AND (t0.State = 1)\r\n    " +
                    "AND (t0.[ReadyToRun] = 1)\r\n    AND ((t0.CurrentPriority = @Priority) OR (t0.Current" +
                    "Priority IS NULL AND t0.Priority = @Priority))\r\n    AND (DATEPART(ms, tDate0.Creat" +
                    "ionDateTime) >= @MsecLowBound) -- support for process balancing within several wor" +
                    "kflow services\r\n    AND (DATEPART(ms, tDate0.CreationDateTime) <= @MsecUpperBoun" +
                    "d)\r\nEND\r\n\r\n");
        }
        
        [GeneratedCode("StencilGenerator", "1.0.0.0")]
        private void workflow_get_services_info(System.IO.TextWriter writer)
        {
            writer.Write("\r\nBEGIN\r\n    SELECT t0.ServiceID, t0.State, t0.WorkPart, t0.SessionID, t0.Assig" +
                    "nedLBound, t0.AssignedUBound, t0.ProcessedLBound , t0.ProcessedUBound, CASE WHEN " +
                    "t1.LastAccessTime IS NULL THEN t0.LastAccessTime ELSE t1.LastAccessTime END AS Last" +
                    "AccessTime\r\n    FROM ");
            writer.Write(this.GetFullName("workflow.workflow_services"));
            writer.Write(" AS t0 WITH (TABLOCKX)\r\n    LEFT JOIN ");
            writer.Write(this.GetFullName("system.sessions"));
            writer.Write(" AS t1  WITH(NOLOCK)  ON t0.SessionID = t1.SessionID\r\nEND\r\n\r\n");
        }
        
        [GeneratedCode("StencilGenerator", "1.0.0.0")]
        private void workflow_log_message(System.IO.TextWriter writer)
        {
            writer.Write("\r\n-- @ProcessID uniqueidentifier\r\n-- @ActionType int\r\n-- @Action ntext = NULL\r" +
                    "\n-- @Priority int\r\n-- @FunctionName nvarchar(128) = NULL\r\n-- @ChangeState nva" +
                    "rchar(128) = NULL\r\n-- @InputData ntext = NULL\r\n-- @OutputData ntext = NULL\r\n-- @" +
                    "Details text = NULL\r\nBEGIN\r\n    INSERT ");
            writer.Write(this.GetFullName("workflow.process_log"));
            writer.Write(" WITH(ROWLOCK) (RowID, InstanceID, ParentRowID, ParentTreeRowID, FunctionName" +
                    ", ChangeState, MessageDate, [Action], InputParameters, OutputParameters, Priority" +
                    ", ActionType, Message)\r\n    VALUES (NEWID(), @ProcessID, \'00000000-0000-0000-0000-0" +
                    "00000000000\', \'00000000-0000-0000-0000-000000000000\', @FunctionName, @ChangeState" +
                    ", GETDATE(), @Action, @InputData, @OutputData, @Priority, @ActionType, @Details)" +
                    "\r\n\r\n\tEXEC dvsys_workflow_check_process_log @ProcessID\r\nEND\r\n\r\n");
        }
        
        [GeneratedCode("StencilGenerator", "1.0.0.0")]
        private void workflow_promote_process(System.IO.TextWriter writer)
        {
            writer.Write("\r\n-- @ProcessID uniqueidentifier\r\nBEGIN\r\n    UPDATE t0 WITH(ROWLOCK)\r\n    SET " +
                    "t0.CurrentPriority = CASE WHEN t0.CurrentPriority IS NULL THEN t0.Priority ELSE " +
                    "t0.CurrentPriority - 1 END\r\n    FROM ");
            writer.Write(this.GetFullName("workflow.process_maininfo"));
            writer.Write(" AS t0\r\n    WHERE InstanceID = @ProcessID\r\n\r\n    UPDATE t0 WITH(ROWLOCK)" +
                    "\r\n    SET t0.ChangeDateTime = GETDATE()\r\n    FROM ");
            writer.Write(this.GetFullName("system.instances_date"));
            writer.Write(" AS t0\r\n    WHERE InstanceID = @ProcessID\r\nEND\r\n\r\n");
        }
        
        [GeneratedCode("StencilGenerator", "1.0.0.0")]
        private void workflow_promote_processes(System.IO.TextWriter writer)
        {
            writer.Write("\r\n-- @Priority int\r\n-- @PromoteWithLowerPriority bit\r\n-- @MsecLowBound int" +
                    "\r\n-- @MsecUpperBound int\r\nBEGIN\r\n    DECLARE @InstanceIDs TABLE (InstanceID u" +
                    "niqueidentifier PRIMARY KEY)\r\n\r\n    INSERT INTO @InstanceIDs (InstanceID)\r\n    SEL" +
                    "ECT DISTINCT t0.InstanceID\r\n    FROM ");
            writer.Write(this.GetFullName("workflow.process_maininfo"));
            writer.Write(" t0 WITH(NOLOCK)\r\n    LEFT JOIN ");
            writer.Write(this.GetFullName("workflow.process_states"));
            writer.Write(" tPassStates WITH(NOLOCK) ON (tPassStates.InstanceID = t0.InstanceID)\r\n    JO" +
                    "IN ");
            writer.Write(this.GetFullName("system.instances"));
            writer.Write(" tInst0 WITH(NOLOCK) ON t0.InstanceID = tInst0.InstanceID\r\n    JOIN ");
            writer.Write(this.GetFullName("system.instances_date"));
            writer.Write(" tDate0 WITH(NOLOCK) ON t0.InstanceID = tDate0.InstanceID\r\n    WHERE (ISNULL(t" +
                    "Inst0.Deleted, 0) = 0) AND (ISNULL(tInst0.Template, 0) = 0) AND (t0.State = 1)\r\n    " +
                    "AND (t0.[ReadyToRun] = 1)\r\n    AND (((t0.CurrentPriority = @Priority OR (t0.Curren" +
                    "tPriority IS NULL AND t0.Priority = @Priority))AND @PromoteWithLowerPriority = 0) " +
                    "OR ((t0.CurrentPriority >= @Priority OR (t0.CurrentPriority IS NULL AND t0.Priority" +
                    " >= @Priority)) AND @PromoteWithLowerPriority = 1))\r\n    AND (DATEPART(ms, tDate0.C" +
                    "reationDateTime) >= @MsecLowBound) -- support for process balancing within several" +
                    " workflow services\r\n    AND (DATEPART(ms, tDate0.CreationDateTime) <= @MsecUpperBo" +
                    "und) --\r\n\r\n    UPDATE t0 WITH(ROWLOCK)\r\n    SET t0.CurrentPriority = CASE WHEN t0." +
                    "CurrentPriority IS NULL THEN t0.Priority ELSE t0.CurrentPriority - 1 END\r\n    FROM " +
                    "@InstanceIDs AS t1\r\n    JOIN ");
            writer.Write(this.GetFullName("workflow.process_maininfo"));
            writer.Write(" AS t0 ON t1.InstanceID = t0.InstanceID\r\n\r\n    UPDATE t0 WITH(ROWLOCK)\r\n    S" +
                    "ET t0.ChangeDateTime = GETDATE()\r\n    FROM @InstanceIDs AS t1\r\n    JOIN ");
            writer.Write(this.GetFullName("system.instances_date"));
            writer.Write(" AS t0 ON t1.InstanceID = t0.InstanceID\r\nEND\r\n\r\n");
        }
        
        [GeneratedCode("StencilGenerator", "1.0.0.0")]
        private void workflow_set_service_info(System.IO.TextWriter writer)
        {
            writer.Write("\r\n-- @ServiceID nvarchar(50)\r\n-- @WorkPart int\r\n-- @State int\r\n-- @LastAccess" +
                    "Time datetime\r\n-- @SessionID uniqueidentifier\r\n-- @AssignedLBound int\r\n-- @Assi" +
                    "gnedUBound int\r\n-- @ProcessedLBound int\r\n-- @ProcessedUBound int\r\nBEGIN\r\n    IF " +
                    "EXISTS(SELECT ServiceID FROM ");
            writer.Write(this.GetFullName("workflow.workflow_services"));
            writer.Write(" AS t WHERE t.ServiceID = @ServiceID ) BEGIN\r\n        UPDATE ");
            writer.Write(this.GetFullName("workflow.workflow_services"));
            writer.Write(" WITH (TABLOCKX)\r\n        SET State = @State,\r\n        WorkPart = @WorkPart,\r" +
                    "\n        SessionID = @SessionID,\r\n        LastAccessTime = @LastAccessTime,\r\n  " +
                    "      AssignedLBound = @AssignedLBound,\r\n        AssignedUBound = @AssignedUBou" +
                    "nd,\r\n        ProcessedLBound = @ProcessedLBound,\r\n        ProcessedUBound = @Proc" +
                    "essedUBound\r\n        WHERE ServiceID = @ServiceID\r\n     END ELSE BEGIN\r\n        IN" +
                    "SERT INTO ");
            writer.Write(this.GetFullName("workflow.workflow_services"));
            writer.Write(" WITH (TABLOCKX) (ServiceID, WorkPart, SessionID,  State,  LastAccessTime, Pro" +
                    "cessedLBound, ProcessedUBound, AssignedLBound, AssignedUBound)\r\n        VALUES (@" +
                    "ServiceID, @WorkPart, @SessionID, @State,  @LastAccessTime, @ProcessedLBound, @Pr" +
                    "ocessedUBound, @AssignedLBound, @AssignedUBound)\r\n    END\r\nEND\r\n");
        }
        
        public WorkflowScriptGenerator(MsSqlOptions options, DbNameTable nameTable) : 
                base(options, nameTable)
        {
        }
    }
}

/*
 * Base for SQL script generators. On construction it finds, by reflection, every non-public
 * instance method of the concrete subclass that returns void and takes a single TextWriter, and
 * registers it as a stencil by name. ExecuteStencil looks up a stencil by name and copies the
 * CardLibrary, Card, CardSection and Report stored in the current object's UserData, keyed by
 * their types, into public fields. It then invokes the stencil with the writer, so stencils read
 * their context from those fields rather than from arguments. The remaining helpers read
 * MsSqlOptions, map names through the DbNameTable, and build T-SQL object names or name-building
 * expressions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using CalleFen.Platform.Data.Metadata;
using CalleFen.Platform.Data.Metadata.CardModel;
using CalleFen.Platform.Data.Metadata.DatabaseModel;
using CalleFen.Platform.Data.Scripting;
using CalleFen.Platform.Data.Scripting.Database;

namespace CalleFen.Platform.Data.Scripting.Database
{
    internal abstract class ScriptGeneratorBase
    {
        /// <summary>
        /// Fallback security descriptor used when a card or report has an empty or null
        /// DefaultSecurity.
        /// </summary>
        private const string AllAccessDescriptor =
            "AQAEjDAAAABAAAAAAAAAABQAAAACABwAAQAAAAADFAAfAA8QAQEAAAAAAAEAAAAAAQIAAAAAAAUgAAAAIAIAAAEBAAAAAAAFEgAAAA==";

        protected readonly MsSqlOptions options;
        protected readonly DbNameTable nameTable;
        /// <summary>
        /// Stencil methods keyed by method name, compared ignoring case, filled once in the
        /// constructor.
        /// </summary>
        private readonly Dictionary<string, MethodInfo> stencils;
        /// <summary>
        /// Context fields for the running stencil; ExecuteStencil sets library, card, section and
        /// report, but not table or column.
        /// </summary>
        public CardLibrary library;
        public Card card;
        public CardSection section;
        public Report report;
        public DbTable table;
        public DbTableColumn column;


        protected ScriptGeneratorBase(MsSqlOptions options, DbNameTable nameTable)
        {
            if (options == null)
                throw Error.ArgumentNull("options");

            if (nameTable == null)
                throw Error.ArgumentNull("nameTable");

            this.options = options;
            this.nameTable = nameTable;
            // The dictionary must exist before PopulateStencilMethods adds to it. GetType() there
            // reflects on the concrete subclass, so the subclass's stencils are found even though
            // this runs in the base constructor.
            stencils = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
            PopulateStencilMethods();
        }


        public bool ExecuteStencil(TextWriter writer, DbNamedObject currentObject, string name)
        {
            if (writer == null)
                throw Error.ArgumentNull("writer");

            if (currentObject == null)
                throw Error.ArgumentNull("currentObject");

            if (name == null)
                throw Error.ArgumentNull("name");

            MethodInfo stencil;

            // An unknown name returns false without changing the context fields or writing
            // anything.
            if (stencils.TryGetValue(name, out stencil))
            {
                // A missing UserData entry comes back as null, so the matching field is reset to
                // null rather than keeping a value from an earlier call.
                this.library = (CardLibrary)currentObject.UserData[typeof(CardLibrary)];
                this.card = (Card)currentObject.UserData[typeof(Card)];
                this.section = (CardSection)currentObject.UserData[typeof(CardSection)];
                this.report = (Report)currentObject.UserData[typeof(Report)];
                // Exceptions thrown inside the stencil arrive wrapped in
                // TargetInvocationException, as with any reflection call.
                stencil.Invoke(this, new object[] { writer });
                return true;
            }

            return false;
        }


        /// <summary>
        /// The string needs at least major.minor for Version parsing; for example, options.Version
        /// 9.0 compared with "10.0" gives true.
        /// </summary>
        protected bool IsVersionLower(string version)
        {
            return options.Version < new Version(version);
        }


        protected bool SupportPartition()
        {
            return options.UsePartitions;
        }


        protected int GetLocaleId()
        {
            return options.LocaleId;
        }


        protected int GetFullTextSearchLocaleId()
        {
            return options.FullTextSearchLocaleId;
        }


        protected string GetFullTextSearchRootDirectory()
        {
            // A null directory becomes an empty string, so scripts can embed the result directly.
            return options.FullTextSearchRootDirectory ?? "";
        }


        protected bool IsFullTextSearch()
        {
            return options.UseFullTextSearch;
        }


        protected static string GetScriptVersion()
        {
            Version version = GetVersion();
            return string.Format("{0}.{1}", version.Major, version.Minor);
        }


        protected static string GetBuildNumber()
        {
            Version version = GetVersion();
            return version.Build.ToString();
        }


        protected static string EncodeSingleQuotes(string s)
        {
            // Doubles apostrophes for use inside a T-SQL string literal, so it's becomes it''s.
            return s.Replace("'", "''");
        }


        protected static string Unquote(string name)
        {
            // [Users] becomes Users; a name bracketed on only one side is returned unchanged.
            if (name.StartsWith("[") && name.EndsWith("]"))
                return name.Substring(1, name.Length - 2);

            return name;
        }


        protected static Guid GetGuid(string guid)
        {
            return new Guid(guid);
        }


        protected static string GetLogFileGroupName()
        {
            return "PRIMARY";
        }


        protected static string GetPartitionSchemeName()
        {
            return "dvscheme_log_range";
        }


        protected static string GetPartitionFunctionName()
        {
            return "dvpfn_log_range";
        }


        protected string GetName(string name)
        {
            return nameTable.GetName(new DbQualifiedName(name));
        }


        protected string GetFullName(string name)
        {
            return nameTable.GetFullName(new DbQualifiedName(name));
        }


        protected static string GetTempTableName(string name)
        {
            // The # prefix makes SQL Server treat the table as a local temporary table; for
            // example, "ids" gives [#ids].
            return "[#" + name + "]";
        }


        protected static string GetTableNameExpr(string objectId)
        {
            // The Expr helpers return a T-SQL expression that builds the name at run time from a
            // variable. For example, "id" yields N'[dbo].[dvtable_{' + UPPER(CONVERT(nvarchar(36),
            // @id)) + N'}]'.
            return @"N'[dbo].[dvtable_{' + " + @"UPPER(CONVERT(nvarchar(36), @" + objectId + @")) + " + @"N'}]'";
        }


        protected static string GetViewName(Guid objectId)
        {
            // The Guid is formatted in its default form, lowercase with hyphens, inside braces;
            // the Expr variants upper-case it instead.
            return @"[dbo].[dvview_{" + objectId + @"}]";
        }


        protected static string GetViewNameExpr(string objectId)
        {
            return @"N'[dbo].[dvview_{' + " + @"UPPER(CONVERT(nvarchar(36), @" + objectId + @")) + " + @"N'}]'";
        }


        protected static string GetProcName(string name, Guid objectId)
        {
            return @"[dbo].[dvsp_" + name + "_{" + objectId + @"}]";
        }


        protected static string GetProcNameExpr(string name, string objectId)
        {
            return @"N'[dbo].[dvsp_" + name + @"_{' + " +
                @"UPPER(CONVERT(nvarchar(36), @" + objectId + @")) + " + @"N'}]'";
        }


        protected static string GetProcNameExpr2(string name, string objectId)
        {
            // The 2 variants leave out the [dbo]. prefix and the brackets, producing a bare name
            // such as dvsp_x_{...}.
            return @"N'dvsp_" + name + @"_{' + " +
                @"UPPER(CONVERT(nvarchar(36), @" + objectId + @")) + " + @"N'}'";
        }


        protected static string GetFuncName(string name, Guid objectId)
        {
            return @"[dbo].[dvfn_" + name + "_{" + objectId + @"}]";
        }


        protected static string GetFuncNameExpr(string name, string objectId)
        {
            return @"N'[dbo].[dvfn_" + name + @"_{' + " +
                @"UPPER(CONVERT(nvarchar(36), @" + objectId + @")) + " + @"N'}]'";
        }


        protected static string GetFuncNameExpr2(string name, string objectId)
        {
            return @"N'dvfn_" + name + @"_{' + " +
                @"UPPER(CONVERT(nvarchar(36), @" + objectId + @")) + " + @"N'}'";
        }


        protected static string GetGroupProcName(string name, Guid objectId)
        {
            // Adds _group after the braces, so ("get", id) gives [dbo].[dvsp_get_{id}_group].
            return @"[dbo].[dvsp_" + name + "_{" + objectId + @"}_group]";
        }


        protected static string GetGroupProcNameExpr(string name, string objectId)
        {
            return @"N'[dbo].[dvsp_" + name + @"_{' + " +
                @"UPPER(CONVERT(nvarchar(36), @" + objectId + @")) + N'}_group]'";
        }


        protected string GetObjectName(DbNamedObject obj)
        {
            // Model objects are mapped by the name table directly, whereas GetName first wraps a
            // raw string in a DbQualifiedName.
            return nameTable.GetName(obj);
        }


        protected string GetObjectFullName(DbNamedObject obj)
        {
            return nameTable.GetFullName(obj);
        }


        protected static string GetSecurityDescriptor(Card card)
        {
            return string.IsNullOrEmpty(card.DefaultSecurity) ? AllAccessDescriptor : card.DefaultSecurity;
        }


        protected static string GetSecurityDescriptor(Report report)
        {
            return string.IsNullOrEmpty(report.DefaultSecurity) ? AllAccessDescriptor : report.DefaultSecurity;
        }


        protected static int GetSecurityDescriptorHash(string descriptor)
        {
            return descriptor.GetHashCode();
        }


        private static Version GetVersion()
        {
            // The file path comes from the assembly's CodeBase URI. Unescaping turns encoded
            // characters such as %20 back into spaces so FileVersionInfo can find the file. A
            // missing or unparsable file version makes new Version throw.
            var assemblyCodeBase = new Uri(Assembly.GetExecutingAssembly().CodeBase);
            FileVersionInfo version = FileVersionInfo.GetVersionInfo(Uri.UnescapeDataString(assemblyCodeBase.AbsolutePath));
            return new Version(version.FileVersion);
        }


        private void PopulateStencilMethods()
        {
            // Only instance methods that are not public qualify, which includes protected methods
            // and private methods of the concrete type; public and static methods never become
            // stencils. Two matching methods whose names differ only in case make Add throw
            // ArgumentException.
            MethodInfo[] methods = GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (MethodInfo method in methods)
            {
                if (IsStencilMethod(method))
                    stencils.Add(method.Name, method);
            }
        }


        private static bool IsStencilMethod(MethodInfo method)
        {
            // A stencil must return void and take exactly one parameter whose type is exactly
            // TextWriter; a StreamWriter parameter does not count.
            if (method.ReturnType == typeof(void))
            {
                ParameterInfo[] args = method.GetParameters();
                if (args.Length == 1 && args[0].ParameterType == typeof(TextWriter))
                    return true;
            }

            return false;
        }
    }
}

/*
 * Maps rows of the ScriptCodes section of the Scripting dictionary to ScriptingScriptCode objects,
 * binding the Code and CodeFileID columns. Both LoadObject overloads defer to the dictionary-row
 * base class. Afterwards they give the loaded object the current UserSession and this mapper's
 * ObjectContext, so objects loaded by reference and objects loaded from a property store end up
 * with the same two dependencies.
 */
using System.Collections.Generic;

using CalleFen.BackOffice.ObjectModel;
using CalleFen.BackOffice.CardLib.CardDefs;
using CalleFen.Platform.ObjectModel;
using CalleFen.Platform.ObjectModel.Mapping;
using CalleFen.Platform.ObjectModel.Persistence;
using CalleFen.Platform.ObjectManager;

namespace CalleFen.BackOffice.ObjectModel.Mapping
{
    #region ScriptingScriptCodeMapper class

    /// <summary>
    /// Маппер объекта ScriptingScriptCode
    /// </summary>
    internal sealed class ScriptingScriptCodeMapper : DictionaryRowMapper<ScriptingScriptCode>
    {
        #region Поля

        #region Карта объекта

        private static ObjectMap map;

        #endregion

        #endregion

        #region Конструкторы

        static ScriptingScriptCodeMapper()
        {
            InitializeObjectMap();
        }

        public ScriptingScriptCodeMapper(ObjectContext context)
            : base(context)
        { }

        #endregion

        #region Методы

        protected override ObjectMap GetObjectMap()
        {
            return map;
        }

        protected override ScriptingScriptCode CreateObject(ObjectInitializationData data)
        {
            return new ScriptingScriptCode(data);
        }

        /// <summary>
        /// The UserSession is fetched from ObjectContext's services on each load rather than cached
        /// when the mapper is constructed.
        /// </summary>
        public override ScriptingScriptCode LoadObject(ObjectRef<ScriptingScriptCode> objectRef, IDictionary<string, object> parameters)
        {
            var objRes = base.LoadObject(objectRef, parameters);
            objRes.SetSession(ObjectContext.GetService<UserSession>());
            objRes.SetContext(ObjectContext);

            return objRes;
        }

        /// <summary>
        /// This is the same post-load step as the reference overload, so an object built from an
        /// already-read PropertyStore also gets its session and context.
        /// </summary>
        public override ScriptingScriptCode LoadObject(PropertyStore propertyStore)
        {
            var objRes = base.LoadObject(propertyStore);
            objRes.SetSession(ObjectContext.GetService<UserSession>());
            objRes.SetContext(ObjectContext);

            return objRes;
        }

        #region Инициализация

        private static void InitializeObjectMap()
        {
            map = new ObjectMap();
            // ParentObjectId names the owning dictionary and ObjectTypeId names its ScriptCodes
            // section; together the two locate the rows.
            map.ParentObjectId = RefScripting.ID;
            map.ObjectTypeId = RefScripting.ScriptCodes.ID;
            map.Field(ScriptingScriptCode.ScriptingScriptCodeProperty, "Code");
            map.Field(ScriptingScriptCode.ScriptingScriptCodeFileIdProperty, "CodeFileID");
        }

        #endregion

        #endregion
    }

    #endregion
}

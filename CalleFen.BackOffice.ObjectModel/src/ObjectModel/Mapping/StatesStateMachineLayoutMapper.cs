/*
 * Maps StateMachineLayouts rows of the States dictionary to StatesStateMachineLayout objects,
 * binding the layout column and its file id column. The current UserSession is supplied twice.
 * CreateObject passes it to the constructor, and both LoadObject overloads set it again on the
 * object the base class returns, so loaded objects carry the session taken from the context at
 * load time.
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
    #region StatesStateMachineLayoutMapper class

    /// <summary>
    /// Маппер объекта StatesStateMachineLayout
    /// </summary>
    public class StatesStateMachineLayoutMapper : DictionaryRowMapper<StatesStateMachineLayout>
    {
        #region Поля

        #region Карта объекта

        private static ObjectMap map;

        #endregion

        #endregion

        #region Конструкторы

        static StatesStateMachineLayoutMapper()
        {
            InitializeObjectMap();
        }

        public StatesStateMachineLayoutMapper(ObjectContext context)
			: base(context)
		{ }

        #endregion

        #region Методы

        protected override ObjectMap GetObjectMap()
        {
            return map;
        }

        protected override StatesStateMachineLayout CreateObject(ObjectInitializationData data)
        {
            // The session is resolved from ObjectContext's services at creation time and handed
            // straight to the new object.
            return new StatesStateMachineLayout(data, ObjectContext.GetService<UserSession>());
        }

        public override StatesStateMachineLayout LoadObject(ObjectRef<StatesStateMachineLayout> objectRef, IDictionary<string, object> parameters)
        {
            // Unlike the scripting mapper, this sets only the session after loading; no context is
            // attached.
            var objRes = base.LoadObject(objectRef, parameters);
            objRes.SetSession(ObjectContext.GetService<UserSession>());

            return objRes;
        }

        public override StatesStateMachineLayout LoadObject(PropertyStore propertyStore)
        {
            var objRes = base.LoadObject(propertyStore);
            objRes.SetSession(ObjectContext.GetService<UserSession>());

            return objRes;
        }

        #region Инициализация

        private static void InitializeObjectMap()
        {
            map = new ObjectMap();
            map.ParentObjectId = RefStates.ID;
            map.ObjectTypeId = RefStates.StateMachineLayouts.ID;
            // The layout and its file id are two separate columns, mapped to two separate
            // properties.
            map.Field(StatesStateMachineLayout.StatesMachineLayoutProperty, "StateMachineLayout");
            map.Field(StatesStateMachineLayout.StatesMachineLayoutFileIdProperty, "StateMachineLayoutFileID");
        }

        #endregion

        #endregion
    }

    #endregion
}

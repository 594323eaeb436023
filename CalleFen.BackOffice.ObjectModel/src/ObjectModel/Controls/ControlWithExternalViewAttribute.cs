using System;

namespace CalleFen.BackOffice.ObjectModel.Controls
{
    /// <summary>
    /// Атрибут для контрола с внешней моделью представления
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ControlWithExternalViewAttribute: Attribute { }
}

using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace CalleFen.Platform.WinForms.DataSource.Design
{
    /// <summary>
    /// Элемент Toolbox для RowDataSource.
    /// </summary>
    [Serializable()]
    internal sealed class RowDataSourceToolboxItem : System.Drawing.Design.ToolboxItem
    {
        #region Public constructors

        /// <summary>
        /// Deserialization constructor used with the serializable ToolboxItem; it restores the item
        /// state saved by the toolbox.
        /// </summary>
        private RowDataSourceToolboxItem(SerializationInfo info, StreamingContext context)
        {
            Deserialize(info, context);
        }

        /// <summary>
        /// Конструктор. 
        /// 
        /// Необходим, чтобы WinForms-дизайнер корректно распознавал объекты на Form и сохранение Form1.Designer.cs 
        /// было чистым, без ошибок. Данный метод вызывается из дизайнера при copy\paste целого контрола из ToolBox 
        /// на дизайн-панель. Также перед этим отрабатывает метод CreateComponentsCore.
        /// </summary>
        public RowDataSourceToolboxItem()
            : base(typeof(RowDataSource))
        { }

        /// <summary>
        /// Создать экземпляр компонента. Открывает окно мастера конфигурирования компонента. Вызывается 
        /// CalleFen UI-редактором.
        /// </summary>
        /// <param name="host">Хост дизайнера, в который будет вставлен компонент</param>
        /// <returns>Созданные компоненты</returns>
        protected override IComponent[] CreateComponentsCore(IDesignerHost host)
        {
            RowDataSource ds = new RowDataSource();
            // The wizard receives the host container before ds is in it; ds joins the container
            // only after OK.
            using (RowDataSourceWizardForm form = new RowDataSourceWizardForm(ds, host.Container))
            {
                if (form.ShowDialog() == DialogResult.OK)
                {
                    host.Container.Add(ds);
                    return new IComponent[] { ds };
                }
            }
            // With an empty array nothing is placed on the design surface when the wizard is
            // cancelled.
            return new IComponent[] { };
        }
        #endregion
    }
}

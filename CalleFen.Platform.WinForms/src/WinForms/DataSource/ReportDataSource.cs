/*
 * A designer-aware component that exposes the rows of one report as a bindable list. When the rows
 * are first needed, it finds the report by ReportId in the SessionSource's session, copies each
 * configured parameter value into the report, and caches the rows the report returns. GetList
 * wraps those rows in a ReportItemList, caches that list, and refreshes it in place when
 * CustomSource is replaced. At design time GetList hands out an empty list instead of querying the
 * report.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Design;
using CalleFen.Platform.ObjectManager;
using CalleFen.Platform.WinForms.Design;
using CalleFen.Platform.WinForms.DataSource.Design;
using CalleFen.Platform.WinForms.DataSource.Design.Serialization;

namespace CalleFen.Platform.WinForms.DataSource
{
    [ToolboxItem(typeof(ReportDataSourceToolboxItem))]
    [ToolboxBitmap(typeof(ReportDataSource), "ReportDataSource.png")]
    [Designer(typeof(ReportDataSourceDesigner))]
    [Editor(typeof(ReportDataSourceEditor), typeof(System.ComponentModel.ComponentEditor))]
    [DesignerSerializer(typeof(ReportDataSourceCodeDomSerializer), typeof(System.ComponentModel.Design.Serialization.CodeDomSerializer))]
    [ResDescription("ReportDataSource")]
    public sealed class ReportDataSource : Component, IListSource
    {
        /// <summary>
        /// The list handed out by GetList. The CustomSource setter rebinds it in place, so controls
        /// already bound to it see the new rows.
        /// </summary>
        private ReportItemList reportList;
        /// <summary>
        /// Report rows, either loaded by the CustomSource getter or assigned directly. Once this is
        /// non-null it is not reloaded, so later changes to ReportId or Parameters do not change
        /// the rows.
        /// </summary>
        private InfoRowCollection customSource;
        private SessionSource sessionSource;
        private ReportParameterInfoCollection parameters = new ReportParameterInfoCollection();
        
        public ReportDataSource()
        {
        }

        /// <summary>
        /// Adds itself to the container so that it is disposed along with it. A null container
        /// throws the exception built by Error.ArgumentNull.
        /// </summary>
        public ReportDataSource(IContainer container)
        {
            if (container == null)
                throw Error.ArgumentNull("container");
            container.Add(this);
        }

        [ResCategory("Data")]
        [Editor(typeof(SessionSourceEditor), typeof(UITypeEditor))]
        [ResDescription("ReportDataSource_SessionSource")]
        public SessionSource SessionSource
        {
            get { return sessionSource; }
            set { sessionSource = value; }
        }

        [ResDescription("ReportDataSource_ReportId")]
        [ResCategory("Behavior")]
        public Guid ReportId
        {
            get;
            set;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [ResDescription("ReportDataSource_Parameters")]
        [ResCategory("Behavior")]
        public ReportParameterInfoCollection Parameters
        {
            get { return parameters; }
            set
            {
                if (object.ReferenceEquals(parameters, value) == false)
                {
                    parameters = value;
                }
            }
        }
        
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public InfoRowCollection CustomSource
        {
            get
            {
                // Rows load only when nothing is cached and a session source is set. With no
                // SessionSource the getter returns null.
                if (customSource == null && this.SessionSource != null)
                {
                    Report report = this.SessionSource.Session.ReportManager.Reports[this.ReportId];
                    // Before GetData runs, each configured value is copied into the report
                    // parameter with the same name, so the rows reflect those values.
                    foreach (ReportParameterInfo reportParameterInfo in this.Parameters)
                        report.Parameters[reportParameterInfo.Name].Value = reportParameterInfo.Value;
                    customSource = report.GetData();
                }
                return customSource;
            }
            set
            {
                // Null is refused. If a list has already been handed out, it is rebound to the new
                // rows rather than replaced.
                if (value == null)
                    throw Error.ArgumentNull("value");

                customSource = value;
                if (reportList != null)
                    reportList.Rebind(customSource);
            }
        }

        internal ReportItemList GetInnerList()
        {
            // Unlike GetList, this builds a new list on every call and neither uses nor updates
            // the cached one.
            return new ReportItemList(this, this.CustomSource);
        }

        #region IListSource Members

        [Browsable(false)]
        public bool ContainsListCollection
        {
            get { return true; }
        }

        public IList GetList()
        {
            if (reportList == null)
            {
                // At design time an empty list is returned and not cached, so no report is read
                // and later run-time calls still load data.
                if (this.DesignMode == true)
                    return new ReportItemList(this);

                // If CustomSource is null at this point, because no SessionSource is set, the
                // ReportItemList constructor rejects it through Rebind.
                reportList = new ReportItemList(this, this.CustomSource);
            }
            return reportList;
        }

        #endregion

    }
}

namespace CalleFen.Platform.WinForms.DataSource.Design
{
    partial class DataSourcePreviewForm
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Освобождает все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary>
        /// Обязательный метод для поддержки конструктора - не изменяйте
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataSourcePreviewForm));
            this.btnPreview = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.dataGridPreview = new System.Windows.Forms.DataGridView();
            this.lblResults = new System.Windows.Forms.Label();
            this.lblColRows = new System.Windows.Forms.Label();
            this.lblCancel = new System.Windows.Forms.Label();
            this.bgdWorker = new System.ComponentModel.BackgroundWorker();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridPreview)).BeginInit();
            this.SuspendLayout();
            // 
            // btnPreview
            // 
            resources.ApplyResources(this.btnPreview, "btnPreview");
            this.btnPreview.Name = "btnPreview";
            this.btnPreview.UseVisualStyleBackColor = true;
            this.btnPreview.Click += new System.EventHandler(this.btnPreview_Click);
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnClose, "btnClose");
            this.btnClose.Name = "btnClose";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // dataGridPreview
            // 
            this.dataGridPreview.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            resources.ApplyResources(this.dataGridPreview, "dataGridPreview");
            this.dataGridPreview.Name = "dataGridPreview";
            // 
            // lblResults
            // 
            resources.ApplyResources(this.lblResults, "lblResults");
            this.lblResults.Name = "lblResults";
            // 
            // lblColRows
            // 
            resources.ApplyResources(this.lblColRows, "lblColRows");
            this.lblColRows.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblColRows.Name = "lblColRows";
            // 
            // lblCancel
            // 
            resources.ApplyResources(this.lblCancel, "lblCancel");
            this.lblCancel.Name = "lblCancel";
            this.lblCancel.Click += new System.EventHandler(this.lblCancel_Click);
            // 
            // bgdWorker
            // 
            this.bgdWorker.WorkerSupportsCancellation = true;
            this.bgdWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgdWorker_DoWork);
            this.bgdWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgdWorker_RunWorkerCompleted);
            // 
            // DataSourcePreviewForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.Controls.Add(this.lblCancel);
            this.Controls.Add(this.lblColRows);
            this.Controls.Add(this.lblResults);
            this.Controls.Add(this.dataGridPreview);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnPreview);
            this.Name = "DataSourcePreviewForm";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridPreview)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private System.Windows.Forms.Button btnPreview;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.DataGridView dataGridPreview;
        private System.Windows.Forms.Label lblResults;
        private System.Windows.Forms.Label lblColRows;
        private System.Windows.Forms.Label lblCancel;
        private System.ComponentModel.BackgroundWorker bgdWorker;


    }
}

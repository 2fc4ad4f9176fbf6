namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor
{
    partial class ViewErrorsPage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewErrorsPage));
            this.FormNavigation = new ESRI.ArcGIS.Mobile.ApplicationLibrary.FormNavigation(this.components);
            this.ErrorsTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // TopPanel
            // 
            resources.ApplyResources(this.TitlePanel, "TopPanel");
            // 
            // FormNavigation
            // 
            this.FormNavigation.Form = this;
            // 
            // ErrorsTextBox
            // 
            this.ErrorsTextBox.AcceptsReturn = true;
            resources.ApplyResources(this.ErrorsTextBox, "ErrorsTextBox");
            this.ErrorsTextBox.Name = "ErrorsTextBox";
            this.ErrorsTextBox.ReadOnly = true;
            // 
            // ViewErrorsPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.ErrorsTextBox);
            this.Name = "ViewErrorsPage";
            this.Controls.SetChildIndex(this.TitlePanel, 0);
            this.Controls.SetChildIndex(this.ErrorsTextBox, 0);
            this.ResumeLayout(false);

        }
        #endregion

        private ESRI.ArcGIS.Mobile.ApplicationLibrary.FormNavigation FormNavigation;

        private System.Windows.Forms.TextBox ErrorsTextBox;

    }
}

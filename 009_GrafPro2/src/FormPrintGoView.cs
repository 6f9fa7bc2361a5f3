using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

namespace GrafPro2
{
    /// <summary>
    /// temporäres Fenster zum Drucken einzelner Pläne
    /// </summary>
    public class FormPrintGoView : Form
    {
        AppMainForm m_mainForm = null;

        /// <summary>
        /// GoView für temporäres Printen bestimmter Inhalt ohne vorheriges Ändern im Editor (z.B. Invertierung der TemplAnsichten)
        /// </summary>
        PlugInFormFbView.PrintGraphView m_goView = null;

		private System.ComponentModel.IContainer components = null;

        public FormPrintGoView(AppMainForm mainForm)
        {
            m_mainForm = mainForm;
            InitializeComponent();
        }     

        // Form closed Event
        private void FormPrintGoView_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The main form passed to the constructor must not be null, or closing throws here.
            m_mainForm.NoneModalFrmClosed(this);
        }

        /// <summary>
        /// Each call replaces the previous view. The old view is removed from Controls before it is
        /// disposed, and a fresh docked view is built for the given plan.
        /// </summary>
        public void SetPlan(string strAnlageName, int iIdPlanPM)
        {
            if (m_goView != null)
            {
                this.Controls.Remove(m_goView);
                m_goView.Dispose();
            }

            m_goView = new PlugInFormFbView.PrintGraphView();
            m_goView.BackColor = System.Drawing.Color.White;
            m_goView.Dock = System.Windows.Forms.DockStyle.Fill;
            m_goView.Location = new System.Drawing.Point(0, 0);
            m_goView.Name = "m_GoView";
            m_goView.TabIndex = 0;
			m_goView.Text = "m_GoView";

            this.Controls.Add(m_goView);

            // The view is already docked in the form when the plan is created in it.
            m_goView.CreatePlanToPrint(strAnlageName, iIdPlanPM);
        }

        public void PrintPlan()
        {
            // This throws NullReferenceException unless SetPlan has run first.
            m_goView.Print();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            // The current view is a child control, so base.Dispose releases it along with the
            // form.
            base.Dispose( disposing );
        }

        #region Vom Windows Form-Designer generierter Code

		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
            this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(940, 697);
			this.Name = "FormPrintGoView";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "temporäres Fenster zum Drucken der GoViews";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormPrintGoView_FormClosed);
            this.ResumeLayout(false);
		}
		#endregion
    }
}

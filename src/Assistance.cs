using System;
using System.Windows.Forms;

namespace RenveVel
{
    /// <summary>
    /// Fenêtre d'assistance : contact du helpdesk TALNOREX
    /// </summary>
    public class Assistance : Form
    {
        /// <summary>
        /// True en mode ligne de commande : le lien n'ouvre pas le client de messagerie.
        /// </summary>
        private bool commandLine = false;

        public Assistance(bool commandLine)
        {
            this.commandLine = commandLine;
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            InitializeComponent();
        }

        /// <summary>
        /// Méthode appelée lors de la presse sur le lien
        /// </summary>
        /// <param name="e"></param> les informations
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (!commandLine)
            {
                System.Diagnostics.Process.Start("mailto:helpdesk@support.example");
            }
        }

        /// <summary>
        /// Méthode appelée lors de la fermeture : la fenêtre est cachée, la fenêtre principale la montre de nouveau
        /// </summary>
        /// <param name="e"></param> les informations
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                this.Hide();
            }
        }

        //Variables
        private System.Windows.Forms.Label aide;
        private System.Windows.Forms.LinkLabel linkLabel1;

        /// <summary>
        /// Méthode de création de l'IU
        /// </summary>
        private void InitializeComponent()
        {
            this.aide = new System.Windows.Forms.Label();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // aide
            // 
            this.aide.AutoSize = true;
            this.aide.Location = new System.Drawing.Point(13, 20);
            this.aide.Name = "aide";
            this.aide.Text = "En cas de problème :";
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Location = new System.Drawing.Point(13, 45);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "helpdesk@support.example";
            this.linkLabel1.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // Assistance
            // 
            this.ClientSize = new System.Drawing.Size(300, 80);
            this.Controls.Add(this.aide);
            this.Controls.Add(this.linkLabel1);
            this.Name = "Assistance";
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "Assistance";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

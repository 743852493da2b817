/*
 * Implements the update assistant window as a passive view. A controller supplied through
 * setController receives button clicks and close requests, while the model side pushes text, log
 * lines, message boxes, button states and progress back through the generic observer callbacks.
 * Each generic callback returns early once the form is disposed, and when called from another
 * thread it re-runs itself on the UI thread through Invoke, so controls are only touched on the
 * thread that created them. A commandLine flag, set together with the controller, hides the manual
 * buttons, starts a check as soon as the form loads, blocks the external links and skips the close
 * confirmation. setController must run before the form loads or any button is pressed, because
 * those paths use the controller without a null check.
 */
using System;
using System.IO.Compression;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;

namespace RenveVel
{
    /// <summary>
    /// Classe contenant le code d'interaction avec l'interface
    /// </summary>
    public class UpdateForm : Form, IUpdateView, IModelObserver
    {
        /// <summary>
        /// Assigned only by setController and null until then; Load, the buttons and OnFormClosing
        /// dereference it directly.
        /// </summary>
        private IUpdateController controller;

        /// <summary>
        /// Created by the first Assistance click and reused on later clicks; closed here only when
        /// a busy close is confirmed.
        /// </summary>
        private Form assistance;


        /// <summary>
        /// Read by Load, the link handlers, Assistance creation and OnFormClosing to tell
        /// unattended runs from interactive ones.
        /// </summary>
        private bool commandLine = false;
        
        public UpdateForm()
        {
            // A fixed border with no minimize or maximize box keeps the absolute positions set in
            // InitializeComponent valid.
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            InitializeComponent();
            // The Load handler is attached after the controls exist; it acts only in command-line
            // mode.
            this.Load += UpdateForm_Load;

            Version.Text += Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        private void UpdateForm_Load(object sender, EventArgs e)
        {
            // In command-line mode the update check starts on load with no click, which needs the
            // controller already set.
            if (this.commandLine)
            {
                this.controller.CheckUpdate();
            }
        }

        /// <summary>
        /// Méthode pour cacher les boutons en mode ligne de commande
        /// </summary>
        private void hideButtons()
        {
            // Only the update and forced-update buttons are hidden; Assistance and Close stay
            // visible.
            this.MaJ.Hide();
            this.Reload.Hide();
        }

        /// <summary>
        /// méthode pour ajuster le controlleur et passer en mode ligne de command
        /// </summary>
        public void setController(IUpdateController cont, bool commandLine)
        {
            this.controller = cont;
            this.commandLine = commandLine;

            // Buttons are hidden only when the flag arrives true; a later call with false does not
            // show them again.
            if (this.commandLine == true)
            {
                hideButtons();
            }
        }

        
        /// <summary>
        /// Méthode pour changer mettre à jour la boite de dialogue
        /// </summary>
        /// <param name="e"></param> les informations
        public void dialogUpdated<T>(T m, ModelEventArgs e)
        {

            // Returning on a disposed form keeps late model notifications from touching destroyed
            // controls after the window has closed.
            if (this.IsDisposed)
            {
                return;
            }
            if (this.InvokeRequired)
            {
                // Invoke is synchronous: the calling thread waits while the UI thread runs this
                // same method with the same arguments, which then takes the else branch.
                this.Invoke(new TwoParamDelegate<T, ModelEventArgs>(dialogUpdated<T>), m, e);
            }
            else
            {

                // replace overwrites the main text; otherwise the text is appended as is, so
                // callers supply their own line breaks.
                if (e.replace == true)
                {
                    MainText.Text = e.text;
                }
                else
                {
                    MainText.AppendText(e.text);
                }

                // The same e.title can go to the header label, the window caption, or both, driven
                // by two independent flags.
                if (e.changeTitle == true)
                {
                    lTitle.Text = e.title;
                }

                if (e.changeWindowsTitle == true)
                {
                    this.Text = e.title;
                }
                // Refresh forces an immediate repaint so the text shows even while the UI thread
                // stays busy.
                MainText.Refresh();
            }
            
        }

        /// <summary>
        /// Méthode pour changer mettre à jour les logs
        /// </summary>
        /// <param name="e"></param> les informations
        public void logUpdated<T>(T m, ModelEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            else if (this.InvokeRequired)
            {
                this.Invoke(new TwoParamDelegate<T, ModelEventArgs>(logUpdated<T>), m, e);
            }
            else
            {
                // The color is chosen before writing so the new text takes it: red when e.error is
                // true, black otherwise.
                if (e.error == false)
                {
                    richTextBox1.SelectionColor = Color.Black;
                }
                else
                {
                    richTextBox1.SelectionColor = Color.Red;
                }

                if (e.replace == true)
                {
                    
                    richTextBox1.Text = e.text;
                }
                else
                {
                    richTextBox1.AppendText(e.text);
                }
                richTextBox1.Refresh();
            }
        }

        /// <summary>
        /// Méthode pour ouvrir une message box
        /// </summary>
        /// <param name="e"></param> les informations
        public void openMessageBox<T>(T m, MessageBoxEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            if (this.InvokeRequired)
            {
                this.Invoke(new TwoParamDelegate<T, MessageBoxEventArgs>(openMessageBox<T>), m, e);
            }
            else
            {
                // The opening is noted in the log tab before the modal box blocks the UI thread.
                richTextBox1.AppendText("Ouverture d'une MessageBox \r\n");
                // The pressed button is stored back into e.res; since Invoke blocks the caller, it
                // can read e.res as soon as this call returns.
                e.res = MessageBox.Show(e.text, e.title, e.buttons, e.type);
            }
        }

        /// <summary>
        /// Méthode pour mettre en attente l'application tant que le message n'est pas fini
        /// </summary>
        public void wait<T>(T m)
        {
            if (this.IsDisposed)
            {
                return;
            }
            if (this.InvokeRequired)
            {
                this.Invoke(new OneParamDelegate<T>(wait<T>), m);
            }
            else
            {
                // DoEvents pumps pending window messages so the form repaints and responds while
                // the model waits on it.
                Application.DoEvents();
            }
                
        }

        /// <summary>
        /// Méthode pour changer l'état des boutons
        /// </summary>
        /// <param name="e"></param> les informations
        public void UpdateButton<T>(T m, ButtonEnabledEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            if (this.InvokeRequired)
            {
                this.Invoke(new TwoParamDelegate<T, ButtonEnabledEventArgs>(UpdateButton<T>), m, e);
            }
            else
            {
                // Both manual buttons share one flag, and every state change also clears the bars
                // and their labels through the private reset.
                MaJ.Enabled = e.enable;
                Reload.Enabled = e.enable;
                reset();
            }
        }

        /// <summary>
        /// Méthode appelée lors de la presse sur le bouton de Mise à jour
        /// </summary>
        /// <param name="e"></param> les informations
        private void MaJ_Click(object sender, EventArgs e)
        {
            richTextBox1.AppendText("\"Mise à jour\" pressé\r\n");
            // The log line above is written first, then the whole check is handed to the
            // controller.
            this.controller.CheckUpdate();
        }

        /// <summary>
        /// Méthode pour changer le texte de la barre d'évolution du téléchargement
        /// </summary>
        /// <param name="e"></param> les informations
        public void obsProgressBar<T>(T sender, CustomProgressChangedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            if (this.InvokeRequired)
            {
                this.Invoke(new TwoParamDelegate<T, CustomProgressChangedEventArgs>(obsProgressBar<T>), sender, e);
            }
            else
            {
                // set picks the mode: false reports download progress, true clears the download
                // bar and labels and shows e.type as its caption.
                if (!e.set)
                {

                    // Average speed since the stopwatch started, in Mo: 5,242,880 bytes after 2.0
                    // s gives 5 / 2, shown as "2.50 Mo/s".
                    labelSpeed.Text = string.Format("{0} Mo/s  ", ((e.data.BytesReceived / 1024d / 1024d) / e.sw.Elapsed.TotalSeconds).ToString("0.00"));


                    // ProgressBar.Value throws outside its range, which stays at the default 0 to
                    // 100 since the designer sets no Maximum.
                    progressBar.Value = e.data.ProgressPercentage;
                    // Below 100 a percentage is shown; at 100 the caption switches to the finished
                    // text.
                    if (e.data.ProgressPercentage < 100)
                    {
                        firstBarLabel.Text = e.data.ProgressPercentage.ToString() + " % ";
                    }
                    else
                    {
                        firstBarLabel.Text = "Terminé";
                    }


                    // Bytes become Mo with two decimals: 1,572,864 of 10,485,760 bytes reads "1.50
                    // Mo / 10.00 Mo".
                    labelDownloaded.Text = string.Format("{0} Mo / {1} Mo  ", (e.data.BytesReceived / 1024d / 1024d).ToString("0.00"), (e.data.TotalBytesToReceive / 1024d / 1024d).ToString("0.00"));

                }
                else
                {
                    richTextBox1.AppendText("Remise à zéro des barres de téléchargement\r\n");
                    labelSpeed.Text = "";
                    progressBar.Value = 0;
                    labelDownloaded.Text = "";
                    firstBarLabel.Text = e.type;
                    // The download bar is enabled or greyed out according to e.enable.
                    this.progressBar.Enabled = e.enable;

                }
            }
            
        }

        /// <summary>
        /// Méthode pour changer le texte de la barre d'évolution du téléchargement
        /// </summary>
        /// <param name="e"></param> les informations
        public void obsProgressBar<T>(T sender, ProgressBarEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            if (this.InvokeRequired)
            {
                this.Invoke(new TwoParamDelegate<T, ProgressBarEventArgs>(obsProgressBar<T>), sender, e);
            }
            else
            {
                // This overload drives the same download bar during installation, with no speed or
                // size labels.
                progressBar.Value = e.ProgressPercentage;
                progressBar.Refresh();

                // Exactly 100 shows the finished caption; any other value shows the installing
                // caption.
                if (e.ProgressPercentage == 100)
                {
                    firstBarLabel.Text = "Terminé";
                }
                else
                {
                    firstBarLabel.Text = "Installation...";
                }
            }
        }


        /// <summary>
        /// Méthode pour changer le texte de la barre d'évolution générale
        /// </summary>
        /// <param name="e"></param> les informations
        public void obsMainProgressBar<T>(T sender, ProgressBarEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            if (this.InvokeRequired)
            {
                this.Invoke(new TwoParamDelegate<T, ProgressBarEventArgs>(obsMainProgressBar<T>), sender, e);
            }
            else
            {
                // progressBar1 is the overall bar, separate from the download bar, and labelPerc
                // is its caption.
                progressBar1.Value = e.ProgressPercentage;
                progressBar1.Refresh();

                if (e.ProgressPercentage < 100)
                {
                    labelPerc.Text = e.ProgressPercentage.ToString() + " % ";
                }
                else
                {
                    labelPerc.Text = "Terminé";
                }
            }
            
        }

        /// <summary>
        /// Méthode appelée lors de la presse sur le bouton Fermer
        /// </summary>
        /// <param name="e"></param> les informations
        private void cbClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Méthode appelée lors de la fermeture du formulaire
        /// </summary>
        /// <param name="e"></param> les informations
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            
            // During a Windows shutdown no question is asked and no cleanup runs, so the shutdown
            // is not held up.
            if (e.CloseReason == CloseReason.WindowsShutDown) return;
            

            // Confirmation is asked only when the controller is busy and a user is present; idle
            // or command-line closes go straight to CleanUp.
            if (controller.IsBusy() && !commandLine)
            {

                DialogResult r = MessageBox.Show("Etes vous sûr de vouloir fermer l'assistant de mise à jour", "Confirmation", MessageBoxButtons.YesNo,
                MessageBoxIcon.Question);

                if (r == System.Windows.Forms.DialogResult.No)
                {
                    // Cancelling keeps the window open and the running work untouched.
                    e.Cancel = true;
                }
                else
                {
                    controller.CleanUp();
                    if(assistance != null)
                    {
                        assistance.Close();
                    }
                    // After cleanup and closing the assistance window, ExitThread ends this
                    // message loop and Environment.Exit ends the process with code 0, so
                    // background work does not outlive the window.
                    Application.ExitThread();
                    System.Environment.Exit(0);
                }
            }
            else
            {
                // Every other close still lets the controller clean up before the form goes away.
                controller.CleanUp();
            }

        }

        /// <summary>
        /// Délégué
        /// </summary>
        private delegate void OneParamDelegate<T>(T m);

        /// <summary>
        /// Délégué
        /// </summary>
        private delegate void TwoParamDelegate<T, P>(T m, P s);

        /// <summary>
        /// Remise à zéro des barres de téléchargement
        /// </summary>
        private void reset()
        {
            // Clears both bars and their labels without logging; called only from UpdateButton,
            // which is already on the UI thread.
            if (this.IsDisposed)
            {
                return;
            }
            labelPerc.Text = "";
            labelSpeed.Text = "";
            progressBar.Value = 0;
            labelDownloaded.Text = "";
            firstBarLabel.Text = "";
            progressBar1.Value = 0;
        }


        /// <summary>
        /// Méthode pour fermer l'IU
        /// </summary>
        public void CloseApp()
        {
            // Close is marshalled to the UI thread when needed; it then runs OnFormClosing, so the
            // busy confirmation and cleanup still apply.
            if (this.InvokeRequired)
            {
                Invoke(new Action(() =>
                    {
                        Close();
                    }));
            }
            else
            {
                Close();
            }
        }
        /// <summary>
        /// Remise à zéro des barres de téléchargements et du textbox
        /// </summary>
        public void reset<T>(T sender)
        {
            if (this.IsDisposed)
            {
                return;
            }
            if (this.InvokeRequired)
            {
                this.Invoke(new OneParamDelegate<T>(reset<T>), sender);
            }
            else
            {
                // Unlike the private reset, this one logs, re-enables the update button and
                // empties the main text; the Force button is left as it is.
                richTextBox1.AppendText("Remise à zéro de l'IU\r\n");
                labelPerc.Text = "";
                labelSpeed.Text = "";
                progressBar.Value = 0;
                labelDownloaded.Text = "";
                firstBarLabel.Text = "";
                progressBar1.Value = 0;
                progressBar.Value = 0;
                MaJ.Enabled = true;
                MainText.Text = "";
            }
        }

        /// <summary>
        /// Méthode appelée lors de la presse sur le bouton Force MaJ
        /// </summary>
        /// <param name="e"></param> les informations
        private void reload_Click(object sender, EventArgs e)
        {
            // The forced update goes straight to the controller, with no log line.
            this.controller.forceMaJ();
        }

        /// <summary>
        /// Méthode appelée lors de la presse sur le label aide
        /// </summary>
        /// <param name="e"></param> les informations
        private void aide_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Méthode appelée lors de la presse sur le bouton Assistance
        /// </summary>
        /// <param name="e"></param> les informations
        private void Assistance_Click(object sender, EventArgs e)
        {
            // One instance is kept, so the commandLine value passed at creation stays fixed for
            // its lifetime.
            if (assistance == null)
            {
                assistance = new Assistance(commandLine);
            }
            // Centres the window on this form on each click: a form at (100, 50) sized 800 by 575
            // with a 400 by 300 window gives (100 + 200, 50 + 137) = (300, 187).
            assistance.Location = new Point(Location.X + (Width/2 - assistance.Width/2), Location.Y + (Height/2 - assistance.Height/2));
            // Show is called only when the window is hidden; BringToFront then raises it in either
            // case.
            if (!assistance.Visible)
            {
                assistance.Show();
            }
            assistance.BringToFront();
        }

        /// <summary>
        /// Méthode appelée lors de la presse sur le lien
        /// </summary>
        /// <param name="e"></param> les informations
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The mail link opens only in interactive mode, when someone is at the screen.
            if (!commandLine) {
                System.Diagnostics.Process.Start("mailto:helpdesk@support.example");
            }
        }

        /// <summary>
        /// Méthode appelée lors de la presse sur le logo de l'organisme
        /// </summary>
        /// <param name="e"></param> les informations
        private void iLogo_Click(object sender, EventArgs e)
        {
            // The logo link opens only in interactive mode.
            if (!commandLine)
            {
                System.Diagnostics.Process.Start("http://www.organisme.example");
            }
        }

        /// <summary>
        /// Méthode appelée lors du changement de contenu du textBox
        /// </summary>
        /// <param name="e"></param> les informations
        private void MainText_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Méthode appelée lors de la presse sur l'image en tête
        /// </summary>
        /// <param name="e"></param> les informations
        private void iHead_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Méthode appelée lors de la presse sur le logo de TALNOREX Update
        /// </summary>
        /// <param name="e"></param> les informations
        private void pictureBox1_Click(object sender, EventArgs e)
        {
            // The header logo link opens only in interactive mode.
            if (!commandLine)
            {
                Process.Start("http://www.portail.example/");
            }
        }

        //Variables
        /// <summary>
        /// Boutons
        /// </summary>
        public System.Windows.Forms.Button cbClose;
        private System.Windows.Forms.Button Reload;
        private System.Windows.Forms.Button Assistance;
        /// <summary>
        /// Starts a normal check through the controller; hidden together with Reload in
        /// command-line mode and toggled with it by UpdateButton.
        /// </summary>
        private System.Windows.Forms.Button MaJ;

        /// <summary>
        /// Images
        /// </summary>
        public System.Windows.Forms.PictureBox iSeparator;
        public System.Windows.Forms.PictureBox iLogo;
        public System.Windows.Forms.PictureBox iHead;

        /// <summary>
        /// Barres d'évolution
        /// </summary>
        private System.Windows.Forms.ProgressBar progressBar;
        /// <summary>
        /// progressBar is the download and installation bar; progressBar1 is the overall bar fed by
        /// obsMainProgressBar.
        /// </summary>
        private System.Windows.Forms.ProgressBar progressBar1;

        /// <summary>
        /// ZT
        /// </summary>
        private System.Windows.Forms.TextBox MainText;
        
        /// <summary>
        /// labels
        /// </summary>
        private System.Windows.Forms.Label labelDownloaded;
        private System.Windows.Forms.Label labelSpeed;
        /// <summary>
        /// Percentage caption for progressBar1.
        /// </summary>
        private System.Windows.Forms.Label labelPerc;
        /// <summary>
        /// Caption under progressBar, holding percentages, the finished text or the e.type string
        /// from a reset.
        /// </summary>
        private System.Windows.Forms.Label firstBarLabel;
        private System.Windows.Forms.Label Version;
        public System.Windows.Forms.Label lTitle;

        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage Main;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.Label aide;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TabPage LogText;
        /// <summary>
        /// Log tab content, filled by logUpdated and by the form's own notes about clicks, message
        /// boxes and resets.
        /// </summary>
        private System.Windows.Forms.RichTextBox richTextBox1;


        /// <summary>
        /// Stays null because InitializeComponent adds nothing to it; Dispose checks for that
        /// before disposing it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit Dispose, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Méthode de création de l'IU
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdateForm));
            this.MaJ = new System.Windows.Forms.Button();
            this.MainText = new System.Windows.Forms.TextBox();
            this.lTitle = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.labelDownloaded = new System.Windows.Forms.Label();
            this.labelSpeed = new System.Windows.Forms.Label();
            this.labelPerc = new System.Windows.Forms.Label();
            this.cbClose = new System.Windows.Forms.Button();
            this.iSeparator = new System.Windows.Forms.PictureBox();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.firstBarLabel = new System.Windows.Forms.Label();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.Main = new System.Windows.Forms.TabPage();
            this.Reload = new System.Windows.Forms.Button();
            this.Assistance = new System.Windows.Forms.Button();
            this.iLogo = new System.Windows.Forms.PictureBox();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.aide = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.iHead = new System.Windows.Forms.PictureBox();
            this.Version = new System.Windows.Forms.Label();
            this.LogText = new System.Windows.Forms.TabPage();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            ((System.ComponentModel.ISupportInitialize)(this.iSeparator)).BeginInit();
            this.tabControl.SuspendLayout();
            this.Main.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.iLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.iHead)).BeginInit();
            this.LogText.SuspendLayout();
            this.SuspendLayout();
            // 
            // MaJ
            // 
            this.MaJ.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MaJ.Location = new System.Drawing.Point(544, 486);
            this.MaJ.Name = "MaJ";
            this.MaJ.Size = new System.Drawing.Size(115, 24);
            this.MaJ.TabIndex = 0;
            this.MaJ.Text = "Mise à jour";
            this.MaJ.UseVisualStyleBackColor = true;
            this.MaJ.Click += new System.EventHandler(this.MaJ_Click);
            // 
            // MainText
            // 
            this.MainText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.MainText.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MainText.Location = new System.Drawing.Point(0, 0);
            this.MainText.Multiline = true;
            this.MainText.Name = "MainText";
            this.MainText.ReadOnly = true;
            this.MainText.ScrollBars = ScrollBars.Vertical;
            this.MainText.Size = new System.Drawing.Size(737, 222);
            this.MainText.TabIndex = 1;
            this.MainText.Text = "Bienvenue dans l\'assistant de mise à jour de TALNOREX";
            this.MainText.TextAlign = HorizontalAlignment.Center;
            this.MainText.TextChanged += new System.EventHandler(this.MainText_TextChanged);
            // 
            // lTitle
            // 
            this.lTitle.BackColor = System.Drawing.Color.White;
            this.lTitle.Cursor = System.Windows.Forms.Cursors.Default;
            this.lTitle.Font = new System.Drawing.Font("Arial", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lTitle.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lTitle.Location = new System.Drawing.Point(0, 0);
            this.lTitle.Name = "lTitle";
            this.lTitle.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lTitle.Size = new System.Drawing.Size(738, 75);
            this.lTitle.TabIndex = 20;
            this.lTitle.Text = "TALNOREX Update";
            this.lTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(12, 353);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(745, 24);
            this.progressBar.TabIndex = 21;
            // 
            // labelDownloaded
            // 
            this.labelDownloaded.Location = new System.Drawing.Point(26, 426);
            this.labelDownloaded.Name = "labelDownloaded";
            this.labelDownloaded.Size = new System.Drawing.Size(160, 13);
            this.labelDownloaded.TabIndex = 22;
            this.labelDownloaded.Text = "   0.00 Mo  /    0.00  Mo";
            this.labelDownloaded.TextAlign = ContentAlignment.MiddleRight;
            // 
            // labelSpeed
            // 
            this.labelSpeed.Location = new System.Drawing.Point(295, 426);
            this.labelSpeed.Name = "labelSpeed";
            this.labelSpeed.Size = new System.Drawing.Size(120, 13);
            this.labelSpeed.TabIndex = 23;
            this.labelSpeed.Text = "   0.00 Mo/s   ";
            this.labelSpeed.TextAlign = ContentAlignment.MiddleRight;
            // 
            // labelPerc
            // 
            this.labelPerc.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelPerc.Location = new System.Drawing.Point(637, 426);
            this.labelPerc.Name = "labelPerc";
            this.labelPerc.Size = new System.Drawing.Size(120, 13);
            this.labelPerc.TabIndex = 24;
            this.labelPerc.Text = "    0 %";
            this.labelPerc.TextAlign = ContentAlignment.MiddleRight;
            // 
            // cbClose
            // 
            this.cbClose.BackColor = System.Drawing.SystemColors.Control;
            this.cbClose.Cursor = System.Windows.Forms.Cursors.Default;
            this.cbClose.ForeColor = System.Drawing.SystemColors.ControlText;
            this.cbClose.Location = new System.Drawing.Point(665, 487);
            this.cbClose.Name = "cbClose";
            this.cbClose.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.cbClose.Size = new System.Drawing.Size(81, 23);
            this.cbClose.TabIndex = 25;
            this.cbClose.Text = "Fermer";
            this.cbClose.UseVisualStyleBackColor = false;
            this.cbClose.Click += new System.EventHandler(this.cbClose_Click);
            // 
            // iSeparator
            // 
            this.iSeparator.Cursor = System.Windows.Forms.Cursors.Default;
            this.iSeparator.Image = ((System.Drawing.Image)(resources.GetObject("iSeparator.Image")));
            this.iSeparator.Location = new System.Drawing.Point(12, 442);
            this.iSeparator.Name = "iSeparator";
            this.iSeparator.Size = new System.Drawing.Size(745, 2);
            this.iSeparator.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.iSeparator.TabIndex = 26;
            this.iSeparator.TabStop = false;
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(12, 396);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(745, 27);
            this.progressBar1.TabIndex = 30;
            // 
            // firstBarLabel
            // 
            this.firstBarLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.firstBarLabel.Location = new System.Drawing.Point(637, 380);
            this.firstBarLabel.Name = "firstBarLabel";
            this.firstBarLabel.Size = new System.Drawing.Size(120, 13);
            this.firstBarLabel.TabIndex = 31;
            this.firstBarLabel.Text = "    0 %";
            this.firstBarLabel.TextAlign = ContentAlignment.MiddleRight;
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.Main);
            this.tabControl.Controls.Add(this.LogText);
            this.tabControl.Location = new System.Drawing.Point(12, 99);
            this.tabControl.Margin = new Padding(0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(745, 248);
            this.tabControl.TabIndex = 32;
            // 
            // Main
            // 
            this.Main.Controls.Add(this.MainText);
            this.Main.Location = new System.Drawing.Point(4, 22);
            this.Main.Margin = new Padding(0);
            this.Main.Name = "Main";
            this.Main.Size = new System.Drawing.Size(737, 222);
            this.Main.TabIndex = 0;
            this.Main.Text = "Main";
            this.Main.ToolTipText = "Messages généraux";
            this.Main.UseVisualStyleBackColor = true;
            // 
            // Reload
            // 
            this.Reload.Location = new System.Drawing.Point(29, 491);
            this.Reload.Name = "Reload";
            this.Reload.Size = new System.Drawing.Size(67, 23);
            this.Reload.TabIndex = 34;
            this.Reload.Text = "Force MaJ";
            this.Reload.UseVisualStyleBackColor = true;
            this.Reload.Click += new System.EventHandler(this.reload_Click);
            // 
            // Assistance
            // 
            this.Assistance.Location = new System.Drawing.Point(134, 491);
            this.Assistance.Name = "Assistance";
            this.Assistance.Size = new System.Drawing.Size(93, 23);
            this.Assistance.TabIndex = 35;
            this.Assistance.Text = "Assistance";
            this.Assistance.UseVisualStyleBackColor = true;
            this.Assistance.Click += new System.EventHandler(this.Assistance_Click);
            // 
            // iLogo
            // 
            this.iLogo.BackColor = System.Drawing.Color.White;
            this.iLogo.Cursor = System.Windows.Forms.Cursors.Default;
            this.iLogo.Dock = System.Windows.Forms.DockStyle.Left;
            this.iLogo.Image = ((System.Drawing.Image)(resources.GetObject("iLogo.Image")));
            this.iLogo.Location = new System.Drawing.Point(0, 0);
            this.iLogo.Name = "iLogo";
            this.iLogo.Size = new System.Drawing.Size(108, 65);
            this.iLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.iLogo.TabIndex = 19;
            this.iLogo.TabStop = false;
            this.iLogo.Click += new System.EventHandler(this.iLogo_Click);
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Location = new System.Drawing.Point(131, 461);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(133, 13);
            this.linkLabel1.TabIndex = 36;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "helpdesk@support.example";
            this.linkLabel1.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // aide
            // 
            this.aide.AutoSize = true;
            this.aide.Location = new System.Drawing.Point(13, 475);
            this.aide.Name = "aide";
            this.aide.Size = new System.Drawing.Size(107, 13);
            this.aide.TabIndex = 37;
            this.aide.Text = "En cas de problème :";
            this.aide.Click += new System.EventHandler(this.aide_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.White;
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Right;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(599, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(139, 65);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 38;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.iLogo);
            this.panel1.Controls.Add(this.iHead);
            this.panel1.Controls.Add(this.lTitle);
            this.panel1.Location = new System.Drawing.Point(12, 18);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(738, 75);
            this.panel1.TabIndex = 2;
            // 
            // iHead
            // 
            this.iHead.BackColor = System.Drawing.Color.Transparent;
            this.iHead.Cursor = System.Windows.Forms.Cursors.Default;
            this.iHead.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.iHead.Image = ((System.Drawing.Image)(resources.GetObject("iHead.Image")));
            this.iHead.InitialImage = ((System.Drawing.Image)(resources.GetObject("iHead.InitialImage")));
            this.iHead.Location = new System.Drawing.Point(0, 65);
            this.iHead.Name = "iHead";
            this.iHead.Size = new System.Drawing.Size(738, 10);
            this.iHead.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.iHead.TabIndex = 18;
            this.iHead.TabStop = false;
            this.iHead.Click += new System.EventHandler(this.iHead_Click);
            // 
            // Version
            // 
            this.Version.Location = new System.Drawing.Point(672, 522);
            this.Version.Name = "Version";
            this.Version.Size = new System.Drawing.Size(100, 14);
            this.Version.TabIndex = 38;
            this.Version.Text = "Version :";
            // 
            // LogText
            // 
            this.LogText.Controls.Add(this.richTextBox1);
            this.LogText.Location = new System.Drawing.Point(4, 22);
            this.LogText.Name = "LogText";
            this.LogText.Size = new System.Drawing.Size(737, 222);
            this.LogText.TabIndex = 2;
            this.LogText.Text = "Log";
            this.LogText.UseVisualStyleBackColor = true;
            // 
            // richTextBox1
            // 
            this.richTextBox1.Location = new System.Drawing.Point(0, 0);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new System.Drawing.Size(741, 222);
            this.richTextBox1.TabIndex = 0;
            this.richTextBox1.Text = "";
            // 
            // UpdateForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 536);
            this.Controls.Add(this.Version);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.aide);
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.Assistance);
            this.Controls.Add(this.Reload);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.firstBarLabel);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.iSeparator);
            this.Controls.Add(this.cbClose);
            this.Controls.Add(this.labelPerc);
            this.Controls.Add(this.labelSpeed);
            this.Controls.Add(this.labelDownloaded);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.MaJ);
            this.Name = "UpdateForm";
            this.Text = "Talnorex Update";
            ((System.ComponentModel.ISupportInitialize)(this.iSeparator)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.Main.ResumeLayout(false);
            this.Main.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.iLogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.iHead)).EndInit();
            this.LogText.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}

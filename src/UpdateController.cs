/*
 * Couples a view to a model and runs the update check and the install on background threads,
 * leaving the caller's thread free. The constructor registers the controller with the view,
 * attaches the view to the model as observer and initializes the model. CheckUpdate passes
 * straight into Update when the model accepts an update. In command-line mode, an up-to-date check
 * closes the app at once, and a finished install closes it through a five-second one-shot timer.
 */
using System.Timers;
using System.Windows.Forms;

namespace RenveVel
{
    internal class UpdateController : IUpdateController
    {
        /// <summary>
        /// One-shot 5000 ms timer, started only after a command-line install; Elapsed fires on a
        /// thread-pool thread.
        /// </summary>
        private System.Timers.Timer t;        
        private System.Threading.Thread processingThread;
        private IUpdateView view;
        private IUpdateModel model;
        /// <summary>
        /// Written by the check thread and read by Update, which that thread itself calls.
        /// </summary>
        private bool upToDate;
        public bool finished;
        private bool commandLine;

        public UpdateController(IUpdateView view, IUpdateModel model, bool commandLine=false)
        {
            this.commandLine = commandLine;

            t = new System.Timers.Timer();
            t.Interval = 5000;
            t.AutoReset = false;
            t.Elapsed += TimerElapsed;

            this.view = view;
            this.model = model;

            view.setController(this, this.commandLine);
            model.attach((IModelObserver)view);

            model.Initialize();
        }

        /// <summary>
        /// When handleUpdate accepts, Update starts a second thread from inside this one and
        /// overwrites processingThread with it.
        /// </summary>
        public void CheckUpdate()
        {
            this.processingThread = new System.Threading.Thread(() =>
            {
                //  On vérifie si les mises à joue sont disponnibles
                upToDate = model.CheckUpdate();
                if (model.handleUpdate(upToDate, commandLine) == true)
                {
                    this.Update();
                }
                else
                {
                    CleanUp();
                }
                if (upToDate == true && commandLine == true)
                {
                    this.view.CloseApp();
                }
            });
            processingThread.Name = "CheckUpdate";
            this.processingThread.Start();
        }

        public void Update()
        {
            if (upToDate == false)
            {
                this.processingThread = new System.Threading.Thread(() =>
                {
                    model.Update();
                    if (commandLine == true)
                        t.Start();                    
                });
                this.processingThread.Name = "Update";
                this.processingThread.Start();
            }
            else
            {
                CleanUp();
            }
        }

        /// <summary>
        /// Restart(true) drops the configuration parser and Initialize(true) reloads it with
        /// version 0, so every listed version counts as newer.
        /// </summary>
        public void forceMaJ()
        {
            model.Restart(true);
            model.Initialize(true);
            CheckUpdate();
        }

        /// <summary>
        /// Reflects only the most recently started thread.
        /// </summary>
        public bool IsBusy()
        {
            if (processingThread == null)
                return false;
            else
                return processingThread.IsAlive;
        }

        public void CleanUp()
        {
            model.endDownload();
            model.CleanUp();
        }

        private void TimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            view.CloseApp();
        }
    }
}

using System;
using System.Linq;
using System.Windows.Forms;

namespace RenveVel
{
    /// <summary>
    /// Defines the interaction with the client code.
    /// </summary>
    public interface IUpdateModel
    {

        /// <summary>
        /// Allow the client to register within model.
        /// </summary>
        /// <param name="imo"></param>
        void attach(IModelObserver imo);
        /// <summary>
        /// Verify if the local version is the most up-to-date
        /// </summary>
        /// <returns>A boolean indicating if the local version is the most up-to-date</returns>
        bool CheckUpdate();
        /// <summary>
        /// Erase the local version with the most up-to-date version
        /// </summary>
        void Update();
        /// <summary>
        /// Prepares the model before use. Passing true for bypass changes how initialization
        /// behaves; the default is false, so callers that omit it get the normal path.
        /// </summary>
        void Initialize(bool bypass = false);
        /// <summary>
        /// Restarts the application after an update. The all flag chooses whether everything is
        /// restarted or only part, so pass it deliberately.
        /// </summary>
        void Restart(bool all);
        /// <summary>
        /// Give the ability to model to do something
        /// when geting update info depending of the nature of pressed bouton.
        /// </summary>
        /// <param name="upToDate"> Obtained from GetUpdateInfo. Indicating if local version is up-to-date.</param>
        /// <param name="commandLine"> Boolean update when the user can execute app with a command line flag to allow bypass </param>
        /// <returns>A boolean meaning the result of checkUpdate. May be the same as upToDate but some code behaviour make it legitimate to be different.
        /// (i.e : true when user push update button because You still have to update even if You are up-to-date)</returns>
        bool handleUpdate(bool upToDate, bool commandLine = false);
        /// <summary>
        /// To address a very specific issue with the view presenter pattern, it might be necessary to clean the model as soon as possible. 
        /// the model method to use is this one.
        /// </summary>
        void CleanUp();
        /// <summary>
        /// Erase the info on the size of the update and the current download when getting an undindetermined error.
        /// </summary>
        void endDownload();
    }
}

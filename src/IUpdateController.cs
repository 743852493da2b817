namespace RenveVel
{
    /// <summary>
    /// Contract the view uses to fire actions without knowing the concrete controller type. Callers
    /// should check IsBusy before asking for work, and CleanUp must run before the controller is
    /// replaced.
    /// </summary>
    public interface IUpdateController
    {
        /// <summary>
        /// Ask a check for update. Depending on the context it might or may not execute. 
        /// In other word: method that is worth calling when you are not sure to actually want to check.
        /// </summary>
        void CheckUpdate();
        /// <summary>
        /// Ask for the update. In any case it is costly to call so be very careful.
        /// </summary>
        void Update();
        /// <summary>
        /// Force model to be withi update. WARNING : can erase user's data
        /// </summary>
        void forceMaJ();
        /// <summary>
        /// Give information of the availability of the model.
        /// </summary>
        /// <returns>True if busy false otherwise</returns>
        bool IsBusy(); 
        /// <summary>
        /// Method to call to clear model before change of controller is required as some method are dependent of the application controller.
        /// </summary>
        void CleanUp();

    }
}

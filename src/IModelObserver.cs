namespace RenveVel
{
    /// <summary>
    /// Interface of the observer of the model and of its parsers: each member is bound to one of their events.
    /// </summary>
    public interface IModelObserver
    {
        void dialogUpdated<T>(T m, ModelEventArgs e);
        void logUpdated<T>(T m, ModelEventArgs e);
        void openMessageBox<T>(T m, MessageBoxEventArgs e);
        void wait<T>(T m);
        void UpdateButton<T>(T m, ButtonEnabledEventArgs e);
        void reset<T>(T sender);
        void obsProgressBar<T>(T sender, CustomProgressChangedEventArgs e);
        void obsProgressBar<T>(T sender, ProgressBarEventArgs e);
        void obsMainProgressBar<T>(T sender, ProgressBarEventArgs e);
    }
}

namespace RenveVel
{
    /// <summary>
    /// Interface for displayer. It's the responsibiity of the displayer to adapt to the model change. In an MVC model, policies should be updated on model update.. not while displaying.
    /// </summary>
    interface IUpdateView
    {
        /// <summary>
        /// Provide the controller to the display and allow development to fire action without knowing the controller type.
        /// </summary>
        /// <param name="controller">Controller of the model</param>
        /// <param name="commandLine">Bool to indicate behaviour with update button depends on command line parameter</param>
        void setController(IUpdateController controller, bool commandLine);

        /// <summary>
        /// Closes the application from the view side, typically once the update flow is finished or
        /// a restart has been requested.
        /// </summary>
        void CloseApp();
    }
}

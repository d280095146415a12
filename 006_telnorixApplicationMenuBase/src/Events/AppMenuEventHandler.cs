using System;

namespace telnorix.Application.MenuBase.Events
{
    /// <summary>
    /// Delegate for handling Menu Click events
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void AppMenuEventHandler(object sender, AppMenuEventArgs e);

    /// <summary>
    /// Delegate for handling Menubase prelaunch click events
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void AppMenuCancelEventHandler(object sender, AppMenuCancelEventArgs e);

    /// <summary> 
    /// Delegate for handling module events
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void AppModuleMenuEventHandler(object sender, AppModuleMenuEventArgs e);
}

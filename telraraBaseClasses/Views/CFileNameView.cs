/*
 * Sets the main window's title from project and program names read from the parameter bus, and
 * does so on the window's UI thread.
 */
using System;
using telrara.Buses;
using telrara.Properties;
using System.Windows;

namespace telrara.Views
{
    public abstract class CFileNameView : CView
    {
        public override void initialize()
        {
            base.initialize();   
        }
        public override void linkWithControl(object control)
        {
            
        }
        public override void update()
        {
            base.update();
            
            Window mainWindow = ParameterBus.getParameter<Window>("MainWindow");
            
            if (mainWindow == null) return;
            
            // Off the UI thread, the whole update is re-posted to the window's dispatcher, so the
            // title is set asynchronously.
            if (mainWindow.Dispatcher.CheckAccess() == false)
            {
                mainWindow.Dispatcher.BeginInvoke(new Action(update), Array.Empty<object>());
                return;
            }
            
            string programName = ParameterBus.getParameter<string>("ProgramName", string.Empty);
            string projectName = ParameterBus.getParameter<string>("ProjectName", string.Empty);
            string projectFileName = ParameterBus.getParameter<string>("ProjectFileName", string.Empty);

            string title;
            
            // The project file name takes precedence over the project name. For example, file
            // "a.prj" and program "P" give "a.prj - P", and then the demo resource string is
            // appended.
            if (string.IsNullOrEmpty(projectFileName))
                title = projectName + " - " + programName;
            else
                title = projectFileName + " - " + programName;

            title += " - " + Resources.DemoVersion;
            
            mainWindow.Title = title;
        }
    }
}

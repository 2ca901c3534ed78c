/*
 * Groups the application's option sets and saves them together. Save finds, by reflection, each
 * public property whose type derives directly from OptionsGroup and saves it, then saves
 * StoredInProject with its own call. It then reapplies the project autosave interval to the model
 * and posts two bus messages that announce the saved options.
 */
using telrara.Buses;
using telrara.Model;
using welravo.BaseClasses.ConfigBusBuffers;
using System.IO;
using System.Linq;
using System.Reflection;

namespace welravo.BaseClasses
{
    public class ConfigBusBuffer
    {
        public CommonOptions Common { get; } = new CommonOptions();
        public CalculationOptions Calculation { get; } = new CalculationOptions();
        public ReportOptions Report { get; } = new ReportOptions();
        public ScreenshotOptions Screenshot { get; } = new ScreenshotOptions();
        public ColorsOptions Colors { get; } = new ColorsOptions();
        public OptionsGroupStoredInProject StoredInProject { get; } = new OptionsGroupStoredInProject();
        public void Save()
        {
            // The filter compares BaseType, so it picks only types whose immediate base is
            // OptionsGroup; a group that derives through an intermediate subclass would be
            // skipped.
            var groups = GetType().GetProperties()
                .Where(m => m.MemberType == MemberTypes.Property
                            && m.PropertyType.BaseType == typeof(OptionsGroup))
                .Select(m => m.GetValue(this) as OptionsGroup);
            foreach (var group in groups)
                group.Save();
            StoredInProject.Save();
            
            UpdateAutoSaveTimer();
            MessageBus.sendMessage((int)Info.WelraVoMessageCode.CLEAR_FORM_NEW_DATA_WATCH);
            MessageBus.sendMessage((int)Info.WelraVoMessageCode.CONFIG_BUS_OPTIONS_SAVED);
        }

        private void UpdateAutoSaveTimer()
        {
            // When no model is registered on the parameter bus, the autosave timer is left
            // untouched.
            IModel model = ParameterBus.getParameter<IModel>("Model");
            if (model != null)
            {
                string projectPath = ParameterBus.getParameter<string>("ProjectFileName", string.Empty);
                bool hasFolderWritePermission = true;
                if (File.Exists(projectPath))
                    hasFolderWritePermission = Utils.HasFolderWritePermission(new FileInfo(projectPath).DirectoryName);
                // A value of 0 turns autosave off when the project folder is not writable or the
                // option is disabled; if the project file is not found on disk, the permission
                // check is skipped and treated as passing.
                if (!hasFolderWritePermission || !Common.IsAutoSaveEveryEnabled)
                    model.SetTimeAutoSaveProject(0);
                else
                    model.SetTimeAutoSaveProject(Common.AutoSaveEveryIntervalMinutes);
            }
        }
    }
}

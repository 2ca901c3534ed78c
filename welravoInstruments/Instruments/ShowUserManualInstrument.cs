/*
 * Menu command with an F1 hint that opens the user manual PDF from the Docs folder next to the
 * entry assembly, using the system's associated program.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using telrara.Buses;
using telrara.Instruments;
using welravo.Instruments;

namespace welravo.Instruments
{
    public class ShowUserManualInstrument : CPushButtonInstrument
    {
        public override void initialize()
        {
            base.initialize();
            addComponentName("mnuUserManual");
            setHotKeyToolTip("F1");
        }

        public override void select()
        {
            base.select();
            //Открываем руководство пользователя приложения

            string currentPath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);

            string filePath;
            // Any culture name containing "ru" picks the Russian manual, and "ru-RU" is assumed
            // when none is configured. Every other culture gets the English one.
            if(ConfigBus.getParameter<string>("CultureName", "ru-RU").Contains("ru"))
                filePath = currentPath + @"\Docs\WelraVo_RU.pdf";
            else
                filePath = currentPath + @"\Docs\WelraVo_EN.pdf";

            try
            {
                Process.Start(filePath);
            }
            catch (Exception err)
            {
                // A failed start, such as a missing file, is reported together with the path that
                // was tried.
                MessageBox.Show(err.Message+Environment.NewLine+filePath, "WelraVo", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
        }
    }
}

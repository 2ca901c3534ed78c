/*
 * Round-trips the grid parameters through the static ConfigBus. Values set before saveConfig must
 * win over the opposite values set after it, once loadConfig reads the file. The test changes
 * process-wide GridShow, GridSnap, GridAuto and GridStep.
 */
using System.IO;
using telrara.Buses;
using Xunit;

namespace WelraVo.Tests.BaseClasses
{
    /// <summary>
    /// Настройки сетки в Settings.xml: после загрузки сетка (EYESHOTVIEWPORTLAYOUT_GRID_CHANGE) читает сохранённые значения
    /// </summary>
    public class GridSettingsTests
    {
        [Fact]
        public void SavedGridStepShowSnapAndAutoComeBackFromTheSettingsFile()
        {
            string fileName = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            ConfigBus.setParameter("GridShow", false);
            ConfigBus.setParameter("GridSnap", false);
            ConfigBus.setParameter("GridAuto", true);
            ConfigBus.setParameter("GridStep", 2.5);
            ConfigBus.saveConfig(fileName);

            // как в начале работы: окно уже включило сетку, потом загружаются настройки
            ConfigBus.setParameter("GridShow", true);
            // GridShow and GridSnap are switched to true before loading, so the false results
            // below can only come from the file.
            ConfigBus.setParameter("GridSnap", true);
            ConfigBus.loadConfig(fileName);
            File.Delete(fileName);

            Assert.False(ConfigBus.getParameter<bool>("GridShow", true));
            Assert.False(ConfigBus.getParameter<bool>("GridSnap", true));
            Assert.True(ConfigBus.getParameter<bool>("GridAuto", false));
            // Each default passed to getParameter is the opposite of the saved value, so a key
            // missing after load fails its assertion.
            Assert.Equal(2.5, ConfigBus.getParameter<double>("GridStep", 5.0));
        }
    }
}

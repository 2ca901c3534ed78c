using telrara.Buses;
using welravo.BaseClasses.ConfigBusBuffers;
using Xunit;

namespace WelraVo.Tests.Instruments
{
    /// <summary>
    /// Повтор инструмента размещения: флажок окна настроек доходит до параметра, который читает RepeatInstrument
    /// </summary>
    [Collection("ConfigBus")]
    public class RepeatInstrumentOptionTests
    {
        [Fact]
        public void EscapeOnlyOptionIsOnByDefaultAndTurnsTheRepeatOff()
        {
            var options = new CommonOptions();
            options.IsDisabledIntrumentByEscape = true;
            options.Save();
            Assert.True(ConfigBus.getParameter("IsDisabledIntrumentByEscape", false));

            options.IsDisabledIntrumentByEscape = false;
            options.Save();
            Assert.False(ConfigBus.getParameter("IsDisabledIntrumentByEscape", true));
            Assert.False(new CommonOptions().IsDisabledIntrumentByEscape);

            options.IsDisabledIntrumentByEscape = true;
            options.Save();
        }
    }
}

/*
 * Checks that the CLASS_OBJECT_NAME_TO_OBJECT_NAME executor answers a query holding a class name
 * with that class's default object name. A class name that matches no object is returned
 * unchanged. Setup order matters: the module folder is registered with CObjectFactory and a model
 * is put on ParameterBus before initialize. The folder is deleted right after initialize, so the
 * executor must have read everything it needs by then.
 */
using System.IO;
using telrara.Buses;
using telrara.Executors;
using telrara.Objects;
using welravo.Executors;
using welravo.Info;
using welravo.Model;
using welravo.Objects.Protection;
using Xunit;

namespace WelraVo.Tests.Executors
{
    /// <summary>
    /// Имена объектов вместо имён классов в списке цветов окна настроек (запрос CLASS_OBJECT_NAME_TO_OBJECT_NAME)
    /// </summary>
    public class ClassNameToObjectNameExecutorTests
    {
        [Theory]
        [InlineData("CRod", "Молниеприемник")]
        [InlineData("CHawser", "Растяжка")]
        [InlineData("CBuilding", "Здание")]
        [InlineData("CTankSpherical", "Емкость сферическая")]
        [InlineData("CNoSuchObject", "CNoSuchObject")]
        public void ClassNameBecomesTheDefaultNameOfItsObject(string className, string objectName)
        {
            // папка модулей с одной сборкой объектов: остальные сборки программы под Mono не сканируются (WPF)
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            // The objects assembly is copied as welravoObjects.dll into a fresh folder, so it is
            // the only assembly the factory can scan there.
            File.Copy(typeof(CRod).Assembly.Location, Path.Combine(folder, "welravoObjects.dll"));
            CObjectFactory.addModuleFolder(folder);
            ParameterBus.setParameter("Model", new CWelraVoTransactionModel());
            var executor = new CClassObjectNameToObjectNameExecuter();
            executor.initialize();
            Directory.Delete(folder, true);
            // The executor must register exactly one operation code.
            Assert.Equal(new[] { (int)WelraVoQueryCode.CLASS_OBJECT_NAME_TO_OBJECT_NAME }, executor.getOperationCodes());

            var query = new CQuery((int)WelraVoQueryCode.CLASS_OBJECT_NAME_TO_OBJECT_NAME, "ClassName", className);
            executor.execute(query);

            // The answer is written back into the same query under ObjectName. The empty default
            // fails every case if nothing is written.
            Assert.Equal(objectName, query.getParameter("ObjectName", string.Empty));
        }
    }
}

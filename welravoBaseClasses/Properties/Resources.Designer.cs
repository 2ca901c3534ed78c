namespace welravo.Properties {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, используемый этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("welravo.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на 2015-2025 SPARK-RISK HD.
        /// </summary>
        public static string AboutCopyright {
            get {
                return ResourceManager.GetString("AboutCopyright", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Модуль расчета системы многократной молниезащиты для проектируемых...
        /// </summary>
        public static string AboutMultipleLightningRods {
            get {
                return ResourceManager.GetString("AboutMultipleLightningRods", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку с наименованием организации.
        /// </summary>
        public static string AboutReestr {
            get {
                return ResourceManager.GetString("AboutReestr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Расчетно-аналитическая программа SPARK-RISK предназначена для анали...
        /// </summary>
        public static string AboutWelraVo {
            get {
                return ResourceManager.GetString("AboutWelraVo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить участок местности.
        /// </summary>
        public static string AddMapTerritory {
            get {
                return ResourceManager.GetString("AddMapTerritory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить подложку.
        /// </summary>
        public static string AddSubstrate {
            get {
                return ResourceManager.GetString("AddSubstrate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавить вертикальное сечение.
        /// </summary>
        public static string AddVerticalSection {
            get {
                return ResourceManager.GetString("AddVerticalSection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на СОГЛАСОВАНО.
        /// </summary>
        public static string Agreed {
            get {
                return ResourceManager.GetString("Agreed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Диспетчер объектов.
        /// </summary>
        public static string ApparatesManager {
            get {
                return ResourceManager.GetString("ApparatesManager", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Приложения.
        /// </summary>
        public static string Applications {
            get {
                return ResourceManager.GetString("Applications", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Применить в проект.
        /// </summary>
        public static string ApplyToProject {
            get {
                return ResourceManager.GetString("ApplyToProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на УТВЕРЖДАЮ.
        /// </summary>
        public static string Approved {
            get {
                return ResourceManager.GetString("Approved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Соотношение сторон.
        /// </summary>
        public static string AspectRatio {
            get {
                return ResourceManager.GetString("AspectRatio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на в.
        /// </summary>
        public static string At {
            get {
                return ResourceManager.GetString("At", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на 4. Библиография.
        /// </summary>
        public static string Bibliography {
            get {
                return ResourceManager.GetString("Bibliography", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Зона защиты здания.
        /// </summary>
        public static string BuildingProtectionZone {
            get {
                return ResourceManager.GetString("BuildingProtectionZone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Строения.mesh.
        /// </summary>
        public static string BuildingsWithLightningProtectionMesh {
            get {
                return ResourceManager.GetString("BuildingsWithLightningProtectionMesh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на по адресу.
        /// </summary>
        public static string byAddress {
            get {
                return ResourceManager.GetString("byAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Рассчитать.
        /// </summary>
        public static string Calculate {
            get {
                return ResourceManager.GetString("Calculate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выполняется расчет ....
        /// </summary>
        public static string CalculatingProgress {
            get {
                return ResourceManager.GetString("CalculatingProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Расчет двойных молниеотводов.
        /// </summary>
        public static string CalculationOfDoubleLightningRods {
            get {
                return ResourceManager.GetString("CalculationOfDoubleLightningRods", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Расчет зон защиты молниеотводов.
        /// </summary>
        public static string CalculationOfLightningProtectionZones {
            get {
                return ResourceManager.GetString("CalculationOfLightningProtectionZones", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вычисления параметров зоны защиты.
        /// </summary>
        public static string CalculationOfProtectionZoneParameters {
            get {
                return ResourceManager.GetString("CalculationOfProtectionZoneParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Расчет Rd.
        /// </summary>
        public static string CalculationOfRD {
            get {
                return ResourceManager.GetString("CalculationOfRD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Расчет границ катящихся сфер.
        /// </summary>
        public static string CalculationOfRollingSphere {
            get {
                return ResourceManager.GetString("CalculationOfRollingSphere", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Расчет одиночных молниеотводов.
        /// </summary>
        public static string CalculationOfSingleLightningRods {
            get {
                return ResourceManager.GetString("CalculationOfSingleLightningRods", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Расчет SO.
        /// </summary>
        public static string CalculationOfSO {
            get {
                return ResourceManager.GetString("CalculationOfSO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Расчет тройных молниеотводов.
        /// </summary>
        public static string CalculationOfTripleLightningRods {
            get {
                return ResourceManager.GetString("CalculationOfTripleLightningRods", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Расчет обрисовок сеток.
        /// </summary>
        public static string CalculationOutlines {
            get {
                return ResourceManager.GetString("CalculationOutlines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Результаты расчета.
        /// </summary>
        public static string CalculationResults {
            get {
                return ResourceManager.GetString("CalculationResults", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на СВИДЕТЕЛЬСТВО.
        /// </summary>
        public static string Certificate {
            get {
                return ResourceManager.GetString("Certificate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Город.
        /// </summary>
        public static string City {
            get {
                return ResourceManager.GetString("City", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Цвет выбранного объекта.
        /// </summary>
        public static string ColorOfTheSelectedObject {
            get {
                return ResourceManager.GetString("ColorOfTheSelectedObject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ЗАКЛЮЧЕНИЕ.
        /// </summary>
        public static string Conclusion {
            get {
                return ResourceManager.GetString("Conclusion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на 5. Заключение о соответствии.
        /// </summary>
        public static string ConclusionOfCompliance {
            get {
                return ResourceManager.GetString("ConclusionOfCompliance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сформировать отчет.
        /// </summary>
        public static string CreateReport {
            get {
                return ResourceManager.GetString("CreateReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сформировать титул.
        /// </summary>
        public static string CreateTitlePage {
            get {
                return ResourceManager.GetString("CreateTitlePage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Программа работает в демонстрационном режиме: максимальное количеств...
        /// </summary>
        public static string DemoLimitations {
            get {
                return ResourceManager.GetString("DemoLimitations", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Описание.
        /// </summary>
        public static string Description {
            get {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Диаметр.
        /// </summary>
        public static string Diameter {
            get {
                return ResourceManager.GetString("Diameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Расстояние между стержневыми молниеотводами.
        /// </summary>
        public static string DistanceBetweenLightningRods {
            get {
                return ResourceManager.GetString("DistanceBetweenLightningRods", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Расстояние между опорами.
        /// </summary>
        public static string DistanceBetweenSupports {
            get {
                return ResourceManager.GetString("DistanceBetweenSupports", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не отключайте инструмент до завершения экспорта!.
        /// </summary>
        public static string DoNotDisableTheTool {
            get {
                return ResourceManager.GetString("DoNotDisableTheTool", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нет доступа к папке ....
        /// </summary>
        public static string DoNotHaveAccessToDirectory {
            get {
                return ResourceManager.GetString("DoNotHaveAccessToDirectory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не показывать при запуске.
        /// </summary>
        public static string DoNotShowAtStartup {
            get {
                return ResourceManager.GetString("DoNotShowAtStartup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Двойными тросами.
        /// </summary>
        public static string DoubleHawsers {
            get {
                return ResourceManager.GetString("DoubleHawsers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Двойные молниеотводы.
        /// </summary>
        public static string DoubleLightningRods {
            get {
                return ResourceManager.GetString("DoubleLightningRods", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить подложку?.
        /// </summary>
        public static string DoYouWantDeleteSubstrate {
            get {
                return ResourceManager.GetString("DoYouWantDeleteSubstrate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Редактировать стили оформления отчета.
        /// </summary>
        public static string EditReportStylesheet {
            get {
                return ResourceManager.GetString("EditReportStylesheet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Редактировать шаблон титульного листа.
        /// </summary>
        public static string EditTitlePageTemplate {
            get {
                return ResourceManager.GetString("EditTitlePageTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Возникла ошибка при создании скриншота. На данном компьютере не содер...
        /// </summary>
        public static string ErrorCreatingScreenshot {
            get {
                return ResourceManager.GetString("ErrorCreatingScreenshot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Исполнитель.
        /// </summary>
        public static string Executor {
            get {
                return ResourceManager.GetString("Executor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Экспорт.
        /// </summary>
        public static string Export {
            get {
                return ResourceManager.GetString("Export", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Экспорт завершен. Открыть папку с полученными файлами?.
        /// </summary>
        public static string ExportCompleteOpenFolderQuery {
            get {
                return ResourceManager.GetString("ExportCompleteOpenFolderQuery", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Экспортировать текущий вид.
        /// </summary>
        public static string ExportCurrentView {
            get {
                return ResourceManager.GetString("ExportCurrentView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Настройки экспорта в файл.
        /// </summary>
        public static string ExportSettings {
            get {
                return ResourceManager.GetString("ExportSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Экспорт моделей.
        /// </summary>
        public static string ExportUnits {
            get {
                return ResourceManager.GetString("ExportUnits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Метры.
        /// </summary>
        public static string ExportUnitsMeters {
            get {
                return ResourceManager.GetString("ExportUnitsMeters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Миллиметры.
        /// </summary>
        public static string ExportUnitsMillimeters {
            get {
                return ResourceManager.GetString("ExportUnitsMillimeters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Завод.
        /// </summary>
        public static string Factory {
            get {
                return ResourceManager.GetString("Factory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Превышена длина файлов нумерации, пожалуйста, задайте в настройках ц...
        /// </summary>
        public static string FileNumberingExceeded {
            get {
                return ResourceManager.GetString("FileNumberingExceeded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Первая пара опор.
        /// </summary>
        public static string FirstPairOfSupports {
            get {
                return ResourceManager.GetString("FirstPairOfSupports", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Перейти на канал YouTube.
        /// </summary>
        public static string GoToYouTubeChannel {
            get {
                return ResourceManager.GetString("GoToYouTubeChannel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Растяжка.
        /// </summary>
        public static string Hawser {
            get {
                return ResourceManager.GetString("Hawser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Высота растяжки.
        /// </summary>
        public static string HawserHeight {
            get {
                return ResourceManager.GetString("HawserHeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Высота растяжки в одном из объектов не равна другому ... Растяжки не...
        /// </summary>
        public static string HawserHeightToolTip {
            get {
                return ResourceManager.GetString("HawserHeightToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Высота.
        /// </summary>
        public static string Height {
            get {
                return ResourceManager.GetString("Height", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Горизонтальное сечение Н = .
        /// </summary>
        public static string HorizontalSectionAtLevel {
            get {
                return ResourceManager.GetString("HorizontalSectionAtLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Емкость горизонтальная.
        /// </summary>
        public static string HorizontalTank {
            get {
                return ResourceManager.GetString("HorizontalTank", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ключевые точки МЭК.
        /// </summary>
        public static string IecKeyPoints {
            get {
                return ResourceManager.GetString("IecKeyPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Изображения.
        /// </summary>
        public static string Images {
            get {
                return ResourceManager.GetString("Images", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Включать в отчет расчеты.
        /// </summary>
        public static string IncludeCalculations {
            get {
                return ResourceManager.GetString("IncludeCalculations", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на В том числе.
        /// </summary>
        public static string Including {
            get {
                return ResourceManager.GetString("Including", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на В одном потоке.
        /// </summary>
        public static string InOneThread {
            get {
                return ResourceManager.GetString("InOneThread", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Уровень расположения.
        /// </summary>
        public static string InstallationLevel {
            get {
                return ResourceManager.GetString("InstallationLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ВВЕДЕНИЕ.
        /// </summary>
        public static string Introduction {
            get {
                return ResourceManager.GetString("Introduction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на 2D вид.
        /// </summary>
        public static string Is2DView {
            get {
                return ResourceManager.GetString("Is2DView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Расчет тройных молниеотводов.
        /// </summary>
        public static string IsCalcTripleRods {
            get {
                return ResourceManager.GetString("IsCalcTripleRods", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Защищать грани молниезащиты.
        /// </summary>
        public static string IsFacetsProtected {
            get {
                return ResourceManager.GetString("IsFacetsProtected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отображение зоны защиты вблизи заземлителя молниезащиты. Позволяет ре...
        /// </summary>
        public static string IsFacetsProtectedToolTip {
            get {
                return ResourceManager.GetString("IsFacetsProtectedToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Включать в отчет сечения.
        /// </summary>
        public static string IsIncludeSections {
            get {
                return ResourceManager.GetString("IsIncludeSections", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Включать в отчет вертикальные сечения.
        /// </summary>
        public static string IsIncludeVerticalSections {
            get {
                return ResourceManager.GetString("IsIncludeVerticalSections", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Показать участки, защищаемые молниезащитными тросами.
        /// </summary>
        public static string IsProtectorLabelsVisibleToolTip {
            get {
                return ResourceManager.GetString("IsProtectorLabelsVisibleToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Показать метки защищаемого участка.
        /// </summary>
        public static string IsRiskVisibleToolTip {
            get {
                return ResourceManager.GetString("IsRiskVisibleToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отображать 2D сечения.
        /// </summary>
        public static string IsSections2D {
            get {
                return ResourceManager.GetString("IsSections2D", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отображать обрисовки сеч...
        /// </summary>
        public static string IsSectionsOutlines {
            get {
                return ResourceManager.GetString("IsSectionsOutlines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отображение объектов зоны защиты в виде каркасных конструкций.
        /// </summary>
        public static string IsShowZoneEdges {
            get {
                return ResourceManager.GetString("IsShowZoneEdges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Отображать 3D.
        /// </summary>
        public static string IsVisible {
            get {
                return ResourceManager.GetString("IsVisible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Длина.
        /// </summary>
        public static string Length {
            get {
                return ResourceManager.GetString("Length", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на От уровня земли.
        /// </summary>
        public static string Level {
            get {
                return ResourceManager.GetString("Level", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Молниезащита.
        /// </summary>
        public static string LightningProtection {
            get {
                return ResourceManager.GetString("LightningProtection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сетка молниезащиты.
        /// </summary>
        public static string LightningProtectionMesh {
            get {
                return ResourceManager.GetString("LightningProtectionMesh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на 2.2.3.Сечения зоны защиты.
        /// </summary>
        public static string LightningProtectionMeshes {
            get {
                return ResourceManager.GetString("LightningProtectionMeshes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Надежность.
        /// </summary>
        public static string LightningProtectionZoneReliability {
            get {
                return ResourceManager.GetString("LightningProtectionZoneReliability", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Молниеотвод.
        /// </summary>
        public static string LightningRod {
            get {
                return ResourceManager.GetString("LightningRod", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Молниеотводы.
        /// </summary>
        public static string LightningRods {
            get {
                return ResourceManager.GetString("LightningRods", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Молниеотводы разной высоты.
        /// </summary>
        public static string LightningRodsOfDifferentHeights {
            get {
                return ResourceManager.GetString("LightningRodsOfDifferentHeights", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Свойства молниеотвода.
        /// </summary>
        public static string LightningRodsProperties {
            get {
                return ResourceManager.GetString("LightningRodsProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Линия.
        /// </summary>
        public static string Line {
            get {
                return ResourceManager.GetString("Line", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Толщина линии.
        /// </summary>
        public static string LineWeight {
            get {
                return ResourceManager.GetString("LineWeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Подложка карты.
        /// </summary>
        public static string MapSubstrate {
            get {
                return ResourceManager.GetString("MapSubstrate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Участки местности карты.
        /// </summary>
        public static string MapTerritory {
            get {
                return ResourceManager.GetString("MapTerritory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Видимость карты.
        /// </summary>
        public static string MapVisible {
            get {
                return ResourceManager.GetString("MapVisible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Система многократной расширенной молниезащиты.
        /// </summary>
        public static string MultipleLightningRods {
            get {
                return ResourceManager.GetString("MultipleLightningRods", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Наименование организации, выполнившей работы.
        /// </summary>
        public static string NameOfTheImplementingOrganization {
            get {
                return ResourceManager.GetString("NameOfTheImplementingOrganization", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Фамилия и имя.
        /// </summary>
        public static string NameSurname {
            get {
                return ResourceManager.GetString("NameSurname", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Для продолжения работы в данной папке требуется установить переменную...
        /// </summary>
        public static string NeedToSetUpDirectoryQuestion {
            get {
                return ResourceManager.GetString("NeedToSetUpDirectoryQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нет доступа к папке ....
        /// </summary>
        public static string NoAccessToFolder {
            get {
                return ResourceManager.GetString("NoAccessToFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Рассчитываемые зоны не выбраны.
        /// </summary>
        public static string NoCalculationZonesSelected {
            get {
                return ResourceManager.GetString("NoCalculationZonesSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Адрес объекта.
        /// </summary>
        public static string ObjectAddress {
            get {
                return ResourceManager.GetString("ObjectAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Объекты.
        /// </summary>
        public static string Objects {
            get {
                return ResourceManager.GetString("Objects", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на зон защиты молниезащит на объекте.
        /// </summary>
        public static string ofLightningProtectionZonesAtTheFacility {
            get {
                return ResourceManager.GetString("ofLightningProtectionZonesAtTheFacility", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Открыть папку с полученными скриншотами.
        /// </summary>
        public static string OpenFolderAfterTakingScreenshot {
            get {
                return ResourceManager.GetString("OpenFolderAfterTakingScreenshot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Другие объекты.
        /// </summary>
        public static string OtherObjects {
            get {
                return ResourceManager.GetString("OtherObjects", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Произвести вычисления.
        /// </summary>
        public static string PerformCalculations {
            get {
                return ResourceManager.GetString("PerformCalculations", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Стойка.
        /// </summary>
        public static string Piller {
            get {
                return ResourceManager.GetString("Piller", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Результат по точке.
        /// </summary>
        public static string PointResult {
            get {
                return ResourceManager.GetString("PointResult", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Столб.
        /// </summary>
        public static string Post {
            get {
                return ResourceManager.GetString("Post", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Подготовка сетки зон защиты....
        /// </summary>
        public static string PreparingTheCalculationMesh {
            get {
                return ResourceManager.GetString("PreparingTheCalculationMesh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Обработка результатов....
        /// </summary>
        public static string ProcessingResults {
            get {
                return ResourceManager.GetString("ProcessingResults", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на СПАРК-РИСК.
        /// </summary>
        public static string ProgramName {
            get {
                return ResourceManager.GetString("ProgramName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Параметр не определен.
        /// </summary>
        public static string PropertyNotDefined {
            get {
                return ResourceManager.GetString("PropertyNotDefined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Диспетчер защит.
        /// </summary>
        public static string ProtectionManager {
            get {
                return ResourceManager.GetString("ProtectionManager", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Зона защиты.
        /// </summary>
        public static string ProtectionZone {
            get {
                return ResourceManager.GetString("ProtectionZone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Верхняя часть зоны защиты в виде конуса R20 = .
        /// </summary>
        public static string r20 {
            get {
                return ResourceManager.GetString("r20", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Зона защиты молниеотводов в виде конуса c высотой над объектом Hx = 2...
        /// </summary>
        public static string r20Caption {
            get {
                return ResourceManager.GetString("r20Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Надежность 99,5%.
        /// </summary>
        public static string r20Reliability {
            get {
                return ResourceManager.GetString("r20Reliability", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Верхняя часть зоны защиты в виде конуса R30 = .
        /// </summary>
        public static string r30 {
            get {
                return ResourceManager.GetString("r30", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Зона защиты молниеотводов в виде конуса высотой над объектом Hх = 3R...
        /// </summary>
        public static string r30Caption {
            get {
                return ResourceManager.GetString("r30Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Надежность 99%.
        /// </summary>
        public static string r30Reliability {
            get {
                return ResourceManager.GetString("r30Reliability", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Верхняя часть зоны защиты в виде конуса R45 = .
        /// </summary>
        public static string r45 {
            get {
                return ResourceManager.GetString("r45", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Зона защиты молниеотводов в виде конуса cо скруглением по высоте объе...
        /// </summary>
        public static string r45Caption {
            get {
                return ResourceManager.GetString("r45Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Надежность 95%.
        /// </summary>
        public static string r45Reliability {
            get {
                return ResourceManager.GetString("r45Reliability", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Верхняя часть зоны защиты в виде конуса R60 = .
        /// </summary>
        public static string r60 {
            get {
                return ResourceManager.GetString("r60", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Зона защиты молниеотводов в виде конуса cо скруглением по высоте объе...
        /// </summary>
        public static string r60Caption {
            get {
                return ResourceManager.GetString("r60Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Надежность 90%.
        /// </summary>
        public static string r60Reliability {
            get {
                return ResourceManager.GetString("r60Reliability", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Расстояние на расчетное сечение в 3-4 раза длиннее стороны к которой...
        /// </summary>
        public static string RD34 {
            get {
                return ResourceManager.GetString("RD34", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Расстояние А.
        /// </summary>
        public static string RdA {
            get {
                return ResourceManager.GetString("RdA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Грань молниезащиты между концами троса.
        /// </summary>
        public static string rdACaption {
            get {
                return ResourceManager.GetString("rdACaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Надежность 99,95%.
        /// </summary>
        public static string rdAReliability {
            get {
                return ResourceManager.GetString("rdAReliability", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Расстояние В.
        /// </summary>
        public static string RdB {
            get {
                return ResourceManager.GetString("RdB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Защита заземлителя молниезащиты.
        /// </summary>
        public static string rdBCaption {
            get {
                return ResourceManager.GetString("rdBCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Надежность 99,95%.
        /// </summary>
        public static string rdBReliability {
            get {
                return ResourceManager.GetString("rdBReliability", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на 7.2.Графические материалы.
        /// </summary>
        public static string ReportContent {
            get {
                return ResourceManager.GetString("ReportContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Конвертация в docx.
        /// </summary>
        public static string ReportConvertingToDocx {
            get {
                return ResourceManager.GetString("ReportConvertingToDocx", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Создание отчета....
        /// </summary>
        public static string ReportCreateProgress {
            get {
                return ResourceManager.GetString("ReportCreateProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на в том числе расчет параметров зоны защиты.
        /// </summary>
        public static string ReportIsIncludeCalculationOfParameters {
            get {
                return ResourceManager.GetString("ReportIsIncludeCalculationOfParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на в том числе движение УККП (используемая программа в составе спутнико...
        /// </summary>
        public static string ReportIsIncludeDocsOfSoftware {
            get {
                return ResourceManager.GetString("ReportIsIncludeDocsOfSoftware", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на в том числе графические материалы.
        /// </summary>
        public static string ReportIsIncludeGraphics {
            get {
                return ResourceManager.GetString("ReportIsIncludeGraphics", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на в том числе презентация.
        /// </summary>
        public static string ReportIsIncludeSinglesVisualization {
            get {
                return ResourceManager.GetString("ReportIsIncludeSinglesVisualization", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на в том числе визуализация2D.
        /// </summary>
        public static string ReportIsIncludeSinglesVisualization2D {
            get {
                return ResourceManager.GetString("ReportIsIncludeSinglesVisualization2D", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на в том числе визуализация3D.
        /// </summary>
        public static string ReportIsIncludeSinglesVisualization3D {
            get {
                return ResourceManager.GetString("ReportIsIncludeSinglesVisualization3D", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на в том числе сводная таблица.
        /// </summary>
        public static string ReportIsIncludeSummaryTable {
            get {
                return ResourceManager.GetString("ReportIsIncludeSummaryTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сбросить цвета на стандартные?.
        /// </summary>
        public static string ResetObjectColorsQuestion {
            get {
                return ResourceManager.GetString("ResetObjectColorsQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Разрешение.
        /// </summary>
        public static string Resolution {
            get {
                return ResourceManager.GetString("Resolution", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Диспетчер результатов.
        /// </summary>
        public static string ResultsManager {
            get {
                return ResourceManager.GetString("ResultsManager", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на 7.1.Содержание.
        /// </summary>
        public static string Road {
            get {
                return ResourceManager.GetString("Road", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Молниеприемник.
        /// </summary>
        public static string Rod {
            get {
                return ResourceManager.GetString("Rod", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Стержни и растяжки.
        /// </summary>
        public static string RodsAndHawsers {
            get {
                return ResourceManager.GetString("RodsAndHawsers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Активация инструмента вращения баночки кнопкой мыши с клавишей CTRL.
        /// </summary>
        public static string RotationInstrumentHotKeyToolTip {
            get {
                return ResourceManager.GetString("RotationInstrumentHotKeyToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сохранение файла....
        /// </summary>
        public static string SavingFile {
            get {
                return ResourceManager.GetString("SavingFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Скриншоты зон защиты.
        /// </summary>
        public static string ScreenshotsOfProtectionZones {
            get {
                return ResourceManager.GetString("ScreenshotsOfProtectionZones", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вторая пара опор.
        /// </summary>
        public static string SecondPairOfSupports {
            get {
                return ResourceManager.GetString("SecondPairOfSupports", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сечение зоны защиты на уровне .
        /// </summary>
        public static string SectionOfTheProtectionZoneAtLevel {
            get {
                return ResourceManager.GetString("SectionOfTheProtectionZoneAtLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сечения зон защиты.
        /// </summary>
        public static string SectionsOfProtectionZones {
            get {
                return ResourceManager.GetString("SectionsOfProtectionZones", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выберите другую папку для сохранения....
        /// </summary>
        public static string SelectAnotherFolderToSaveTo {
            get {
                return ResourceManager.GetString("SelectAnotherFolderToSaveTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выберите фон.
        /// </summary>
        public static string SelectBackground {
            get {
                return ResourceManager.GetString("SelectBackground", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Определить северное направление двумя точками.
        /// </summary>
        public static string SetTheNorthDirectionWithTwoPoints {
            get {
                return ResourceManager.GetString("SetTheNorthDirectionWithTwoPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Задать масштаб.
        /// </summary>
        public static string SetTheScale {
            get {
                return ResourceManager.GetString("SetTheScale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Задайте величину масштабирования в метрах.
        /// </summary>
        public static string SetTheScaleInMeters {
            get {
                return ResourceManager.GetString("SetTheScaleInMeters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Экран.
        /// </summary>
        public static string Shield {
            get {
                return ResourceManager.GetString("Shield", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Одиночными тросами.
        /// </summary>
        public static string SingleHawsers {
            get {
                return ResourceManager.GetString("SingleHawsers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Одиночные молниеотводы.
        /// </summary>
        public static string SingleLightningRods {
            get {
                return ResourceManager.GetString("SingleLightningRods", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Размер.
        /// </summary>
        public static string Size {
            get {
                return ResourceManager.GetString("Size", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Заземлитель молниезащиты.
        /// </summary>
        public static string SO153 {
            get {
                return ResourceManager.GetString("SO153", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Расчет SO по всей площади кровли.
        /// </summary>
        public static string so999Caption {
            get {
                return ResourceManager.GetString("so999Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SO не более 38 м.
        /// </summary>
        public static string so999Reliability {
            get {
                return ResourceManager.GetString("so999Reliability", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Максимальное расстояние Sравное 38,5 м обеспечивает экранирование 63...
        /// </summary>
        public static string so999Value {
            get {
                return ResourceManager.GetString("so999Value", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Донизу.
        /// </summary>
        public static string so99Caption {
            get {
                return ResourceManager.GetString("so99Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Расчетное и максимально допустимое для надежности 99,5% расстояние SO...
        /// </summary>
        public static string so99Reliability {
            get {
                return ResourceManager.GetString("so99Reliability", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Расчетное и максимально допустимое для надежности 99,95% расстояние S...
        /// </summary>
        public static string so99Value {
            get {
                return ResourceManager.GetString("so99Value", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вертикально.
        /// </summary>
        public static string so9Caption {
            get {
                return ResourceManager.GetString("so9Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Расчетное и максимально допустимое для надежности 99,5% расстояние SO...
        /// </summary>
        public static string so9Reliability {
            get {
                return ResourceManager.GetString("so9Reliability", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Расчетное и максимально допустимое для надежности 99,95% расстояние S...
        /// </summary>
        public static string so9Value {
            get {
                return ResourceManager.GetString("so9Value", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Укажите точку.
        /// </summary>
        public static string SpecifyThePoint {
            get {
                return ResourceManager.GetString("SpecifyThePoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Площадь.
        /// </summary>
        public static string Square {
            get {
                return ResourceManager.GetString("Square", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Емкость постоянное покрытие.
        /// </summary>
        public static string TankFixedCover {
            get {
                return ResourceManager.GetString("TankFixedCover", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Емкость сферическая.
        /// </summary>
        public static string TankSpherical {
            get {
                return ResourceManager.GetString("TankSpherical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Участок местности.
        /// </summary>
        public static string Territory {
            get {
                return ResourceManager.GetString("Territory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Участок местности и оборудование.
        /// </summary>
        public static string TerritoryAndEquipment {
            get {
                return ResourceManager.GetString("TerritoryAndEquipment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Папка не существует.
        /// </summary>
        public static string ThereIsNoDirectory {
            get {
                return ResourceManager.GetString("ThereIsNoDirectory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Толщина.
        /// </summary>
        public static string Thickness {
            get {
                return ResourceManager.GetString("Thickness", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Таким образом.
        /// </summary>
        public static string Thus {
            get {
                return ResourceManager.GetString("Thus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на 1.Титульный лист.
        /// </summary>
        public static string TitlePage {
            get {
                return ResourceManager.GetString("TitlePage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Итоговая зона защиты.
        /// </summary>
        public static string TotalProtectionZone {
            get {
                return ResourceManager.GetString("TotalProtectionZone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Активация инструмента перемещения баночки кнопкой мыши с клавишей ALT..
        /// </summary>
        public static string TranslationInstrumentHotKeyToolTip {
            get {
                return ResourceManager.GetString("TranslationInstrumentHotKeyToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Обучающие материалы и уроки.
        /// </summary>
        public static string TutorialsAndTrainingMaterials {
            get {
                return ResourceManager.GetString("TutorialsAndTrainingMaterials", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Использовать все доступные ядра.
        /// </summary>
        public static string UseAllCores {
            get {
                return ResourceManager.GetString("UseAllCores", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Используемый процессор.
        /// </summary>
        public static string UsingProcessor {
            get {
                return ResourceManager.GetString("UsingProcessor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вертикальное сечение.
        /// </summary>
        public static string VerticalSection {
            get {
                return ResourceManager.GetString("VerticalSection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вертикальное сечение зоны защиты.
        /// </summary>
        public static string VerticalSectionOfTheProtectionZone {
            get {
                return ResourceManager.GetString("VerticalSectionOfTheProtectionZone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Емкость вертикальная.
        /// </summary>
        public static string VerticalTank {
            get {
                return ResourceManager.GetString("VerticalTank", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Обновите драйвер видеокарты и перезагрузите программу..
        /// </summary>
        public static string VideoDriverRestartRequired {
            get {
                return ResourceManager.GetString("VideoDriverRestartRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Объем.
        /// </summary>
        public static string Volume {
            get {
                return ResourceManager.GetString("Volume", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ширина.
        /// </summary>
        public static string Width {
            get {
                return ResourceManager.GetString("Width", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на г.
        /// </summary>
        public static string Year_short {
            get {
                return ResourceManager.GetString("Year_short", resourceCulture);
            }
        }
    }
}

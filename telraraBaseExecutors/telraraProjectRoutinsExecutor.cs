/*
 * Saves and opens projects stored as zip packages, and asks the user whether unsaved changes
 * should be kept. The file name comes from the query, the "ProjectFileName" bus parameter or a
 * file dialog. The heavy work then runs on a delegate's BeginInvoke worker, whose callback ends
 * the long-operation state, updates the recent-file list and refreshes the views. A package holds
 * objects.xml, data.csv, manifest.txt and one part per resource file, and the manifest's minimum
 * version decides whether a package may be opened. Saving and loading report progress to the
 * message bus and the taskbar through one helper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO.Packaging;
using System.IO;
using telrara.Project;
using telrara.Utils;
using telrara.Objects;
using telrara.Data;
using telrara.Buses;
using Microsoft.Win32;



namespace telrara.Executors
{
    public class telraraProjectRoutinsExecutor : CExecutor
    {
        public override void initialize()
        {
            base.initialize();
            this.addOperationCode((int)Info.QueryCode.SAVE_PROJECT);
            this.addOperationCode((int)Info.QueryCode.SAVE_AS_PROJECT);
            this.addOperationCode((int)Info.QueryCode.OPEN_PROJECT);
            this.addOperationCode((int)Info.QueryCode.CHECK_MODEL_CHANGES_SAVED);

        }

        public override void execute(IQuery query)
        {
            if (query == null)
                return;

            // Codes other than the four registered in initialize fall through and are ignored.
            switch (query.OperationCode)
            {
                case (int)Info.QueryCode.SAVE_PROJECT:
                    this.saveProject(query);
                    break;
                case (int)Info.QueryCode.SAVE_AS_PROJECT:
                    this.saveAsProject(query);
                    break;

                case (int)Info.QueryCode.OPEN_PROJECT:
                    this.openProject(query);
                    break;

                case (int)Info.QueryCode.CHECK_MODEL_CHANGES_SAVED:
                    this.checkModelChangesSaved(query);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Сохраняет проект под текущим именем, при необходимости вызывает SaveAsProject
        /// </summary>
        /// <param name="query"></param>
        private void saveProject(IQuery query)
        {
            Buses.MessageBus.sendMessage((int)Info.MessageCode.FOCUS_CLEAR);

            String fileName = ParameterBus.getParameter<String>("ProjectFileName", string.Empty);
            // With no stored file name, as after a new project, the save goes through the Save As
            // dialog instead.
            if (String.IsNullOrWhiteSpace(fileName))
            {
                this.saveAsProject(query);
                return;
            }

            // This catch only sees failures raised while starting the background save; errors
            // inside saveProjectAction are reported there.
            try
            {
                // An autosave request makes the background save write to a separate ".backup" file
                // and leave the project name and changed flag untouched.
                bool isAutoSaveProject = query.getParameter<bool>("IsAutoSaveProject", false);
                saveProject(fileName, isAutoSaveProject);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(Properties.Resources.SaveProjectError + ": " + ex.Message);
            }


        }


        /// <summary>
        ///  Сохраняет проект под новым именем, запрашивая его у пользователя
        /// </summary>
        /// <param name="query"></param>
        private void saveAsProject(IQuery query)
        {
            Buses.MessageBus.sendMessage((int)Info.MessageCode.FOCUS_CLEAR);

            string fileExtension = ParameterBus.getParameter<string>("ProjectFileExtension", "xml");

            string fileName = ParameterBus.getParameter<String>("ProjectFileName", string.Empty);
            String directory = String.Empty;
            // The dialog starts in the current project's folder, or in its own default folder when
            // no project file is known.
            if (!String.IsNullOrWhiteSpace(fileName))
                directory = System.IO.Path.GetDirectoryName(fileName);
            SaveFileDialog saveFileDialog = new SaveFileDialog();

            saveFileDialog.InitialDirectory = directory;
            saveFileDialog.FileName = fileName;
            saveFileDialog.DefaultExt = "." + fileExtension;
            // With the extension "xml", the filter becomes "(.xml)|*.xml", a single entry that
            // shows only files with that extension.
            saveFileDialog.Filter = $"(.{fileExtension})|*.{fileExtension}";

            bool? dialogResult = saveFileDialog.ShowDialog();
            // A null result (dialog closed) and false both count as cancel; "IsOperationCancelled"
            // lets checkModelChangesSaved stop the pending operation.
            if (!(dialogResult == true))
            {
                query.setParameter("IsOperationCancelled", true);
                return;
            }

            try
            {
                // Save As always does a full save, never an autosave, so the chosen name becomes
                // the new project file name.
                saveProject(saveFileDialog.FileName, false);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(Properties.Resources.SaveProjectError + ": " + ex.Message);
            }
        }


        /// <summary>
        /// Открывает проект
        /// </summary>
        /// <param name="query"></param>
        private void openProject(IQuery query)
        {
            // A "FileName" in the query is opened directly; otherwise the user picks a file, and
            // cancelling that dialog returns without touching the current project.
            string fileName = query.getParameter<string>("FileName", string.Empty);
            if (string.IsNullOrWhiteSpace(fileName))
            {
                string projectFileExtension = ParameterBus.getParameter<string>("ProjectFileExtension", "xml");
                string projectFileName = ParameterBus.getParameter<string>("ProjectFileName", string.Empty);
                string dir = string.Empty;
                if (!string.IsNullOrWhiteSpace(projectFileName))
                    dir = System.IO.Path.GetDirectoryName(projectFileName);

                OpenFileDialog openFileDialog = new OpenFileDialog();

                openFileDialog.InitialDirectory = dir;
                openFileDialog.FileName = projectFileName;
                openFileDialog.DefaultExt = "." + projectFileExtension;
                openFileDialog.Filter = $"(.{projectFileExtension})|*.{projectFileExtension}";

                if (openFileDialog.ShowDialog() != true)
                    return;

                fileName = openFileDialog.FileName;


            }

            try
            {
                // Exceptions raised by the background load itself are handled inside
                // openProjectAction, not by this catch.
                this.openProject(fileName);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(Properties.Resources.OpenProjectError + ": " + ex.Message);
            }
        }


        /// <summary>
        /// Сохраняет проект
        /// </summary>
        /// <param name="fileName">Полный путь и имя с расширением проекта</param>
        private void saveProject(string fileName, bool isAutoSaveProject)
        {
            
            // The save runs on a thread-pool worker through the delegate's BeginInvoke, so this
            // method returns before the file is written; onSaveCallback runs once the save ends.
            Action<string, bool> saveAction = this.saveProjectAction;
            Buses.MessageBus.sendMessage((int)Info.MessageCode.PROJECT_SAVE_STARTED);
            // This long-operation start is paired with SET_LONG_OPERATION_END in onSaveCallback.
            Buses.MessageBus.sendQuery((int)Info.QueryCode.SET_LONG_OPERATION_START);

            saveAction.BeginInvoke(fileName, isAutoSaveProject, onSaveCallback, null);
        }

        /// <summary>
        /// Runs on the worker thread after saveProjectAction returns, including after a failure,
        /// because that method catches its own exceptions.
        /// </summary>
        private void onSaveCallback(IAsyncResult result)
        {
            Buses.MessageBus.sendQuery((int)Info.QueryCode.SET_LONG_OPERATION_END);

            //Сохраняем список файлов
            updateLastFileList();

            //Обновляем заголовок
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // The view refresh is queued on the UI dispatcher because this callback does not
                // run on the UI thread.
                Buses.MessageBus.sendMessage((int)Info.MessageCode.UPDATE_ALL_VIEWS);
            }));

            // This is sent from the worker thread right away, so it can arrive before the queued
            // view refresh has run.
            Buses.MessageBus.sendMessage((int)Info.MessageCode.PROJECT_SAVE_FINISHED);

        }

        /// <summary>
        /// Открывает проект
        /// </summary>
        /// <param name="fileName">Полный путь и имя с расширением проекта</param>
        private void openProject(string fileName)
        {
            //Сначала закрываем проект
            Buses.MessageBus.sendQuery((int)Info.QueryCode.CLEAR_MODEL);
            // The model and data records are emptied before loading starts, so the load always
            // begins from an empty model.
            Buses.MessageBus.sendQuery((int)Info.QueryCode.REMOVE_ALL_RECORDS);

            

            //Затем обновляем наименование
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Queued on the dispatcher so the views show the cleared project while the
                // background load runs.
                Buses.MessageBus.sendMessage((int)Info.MessageCode.UPDATE_ALL_VIEWS);
            }));

            //Запускаем асинхронный метод для загрузки проекта
            Action<string> openAction = this.openProjectAction;
            Buses.MessageBus.sendQuery((int)Info.QueryCode.SET_LONG_OPERATION_START);
            // "IS_LONG_OPERATION_PROCESSING" is raised only for opening, not for saving, and
            // onOpenCallback lowers it again.
            ParameterBus.setParameter("IS_LONG_OPERATION_PROCESSING", true);
            openAction.BeginInvoke(fileName, onOpenCallback, null);
        }

        private void onOpenCallback(IAsyncResult result)
        {
            // Runs on the worker thread once openProjectAction returns, whether the load
            // succeeded, failed or stopped at the version check.
            Buses.MessageBus.sendQuery((int)Info.QueryCode.SET_LONG_OPERATION_END);
            ParameterBus.setParameter("IS_LONG_OPERATION_PROCESSING", false);

            //Сохраняем список файлов
            updateLastFileList();

            //Выполняем все сервисные операции
            Buses.MessageBus.sendMessage((int)Info.MessageCode.PROJECT_OPEN_FINISHED);

            //Обновляем заголовок
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Buses.MessageBus.sendMessage((int)Info.MessageCode.UPDATE_ALL_VIEWS);
            }));

            // EXECUTE_AFTER_LOAD follows the open-finished message, the same order used for a new
            // project.
            Buses.MessageBus.sendQuery((int)Info.QueryCode.EXECUTE_AFTER_LOAD);

            // Forces a collection so memory left over from parsing the package is reclaimed.
            GC.Collect();
        }


        /// <summary>
        /// Если попробуем сохранить файл, а он в этот момент открыт, то получим исключение.
        /// Поэтому запускаем еще несколько попыток вывода в файл.
        /// </summary>
        /// <param name="action"></param>
        /// <param name="fileName"></param>
        /// <exception cref="Exception"></exception>
        private void saveWithRetries(System.Action action, string fileName)
        {
            // With 2000 ms spread over 5 tries, the pause between tries is 2000 / 5 = 400 ms.
            int maxMillisec = 2000;
            int maxTryCount = 5;
            int realTryCount = 0;

            Exception thrownEx = null;
            int msDelayTime = maxMillisec / maxTryCount;
            // Trace for an action that keeps failing: it runs five times with four 400 ms pauses,
            // 1600 ms in all. The pause is skipped after the last try because maxTryCount is 1 by
            // then, and a success breaks out at once without waiting.
            do
            {
                realTryCount++;
                try
                {
                    action.Invoke();
                    thrownEx = null;
                    break;
                }
                catch (Exception ex)
                {
                    thrownEx = ex;
                }

                //Ждем временной интервал и повторяем попытку
                if (msDelayTime > 0 && maxTryCount > 1)
                    System.Threading.Thread.Sleep(msDelayTime);
            }
            while (--maxTryCount > 0 && msDelayTime > 0);

            //В случае неудачи пытаемся вывести сообщение пользователю
            if (thrownEx != null)
            {
                // After the last failure the user sees the file name and the number of tries, and
                // the last exception is rethrown to the caller.
                System.Windows.MessageBox.Show($"Не удалось сохранить файл {fileName}. Попыток: {realTryCount}", "Ошибка", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);

                // In saveProjectAction the rethrown exception reaches its catch block, which then
                // shows the general save error message.
                throw thrownEx;
            }

        }

        /// <summary>
        /// Сохраняет проект в соответствии с переданными параметрами
        /// </summary>
        /// <param name="fileName"></param>
        private void saveProjectAction(string fileName, bool isAutoSaveProject)
        {
            // A blank name returns before any progress is shown or any file is touched.
            if (string.IsNullOrWhiteSpace(fileName))
                return;

            // For example, "plan.xml" becomes "plan.xml.backup", so an autosave never overwrites
            // the file the user saved.
            if (isAutoSaveProject)
                fileName += ".backup";

            ProjectPackageManager packageManager = new ProjectPackageManager();
            try
            {
                //Показываем progress
                this.updateProgress("SavingProject", 0);

                //Получаем список объектов и сохраняем  его в основном архиве
                List<IObject> objectList = this._model.getAllObjects();
                // Objects are first serialized into a randomly named temp file, and that stream is
                // then copied into the package as "/objects.xml".
                String tempPath = System.IO.Path.GetTempPath();
                string tempFile = tempPath + System.IO.Path.GetRandomFileName();
                using (FileStream objFileStream = new FileStream(tempFile, FileMode.Create))
                {
                    ObjectListSerializer serializer = new XmlObjectListSerializer();
                    serializer.serialize(objectList, objFileStream, this.onSaveObjectsProgress);

                    //Сохраняем в основном архиве
                    if (File.Exists(fileName))
                    {
                        // For an existing package only this part is replaced, with retries in case
                        // the file is busy; a new file is created without retries.
                        saveWithRetries(() =>
                        {
                            packageManager.saveToPackageReplaceExisting(fileName, "/objects.xml", objFileStream);
                        }, fileName);
                    }
                    else
                    {
                        packageManager.saveToNewPackage(fileName, "/objects.xml", objFileStream);
                    }

                }
                // The temp file is deleted only after the using block has closed its stream.
                File.Delete(tempFile);

                //Получаем список DataRecord и сохраняем их в основном архиве
                IQuery dataQuery = new CQuery((int)Info.QueryCode.GET_ALL_DATA);
                // The data tables are read back from the query's "Data" parameter once
                // GET_ALL_DATA has been sent.
                Buses.MessageBus.sendQuery(dataQuery);
                Dictionary<string, List<IDataRecord>> dataDictionary = dataQuery.getParameter<Dictionary<string, List<IDataRecord>>>("Data");
                string tempFileData = tempPath + System.IO.Path.GetRandomFileName();
                using (FileStream fileStream = new FileStream(tempFileData, FileMode.Create))
                {
                    DataSerializer dataSerializer = new CSVDataSerializer();
                    dataSerializer.serialize(dataDictionary, fileStream, this.onSaveDataProgress);

                    //Сохраняем в архив
                    saveWithRetries(() =>
                    {
                        // data.csv always uses replace-existing, because writing objects.xml above
                        // has already created the package.
                        packageManager.saveToPackageReplaceExisting(fileName, "/data.csv", fileStream);
                    }, fileName);

                }
                File.Delete(tempFileData);
                //Сохраняем manifest
                Dictionary<string, string> manifestAttr = getProjectInfo();
                using (var manifestStream = new MemoryStream())
                {
                    using (var sw = new StreamWriter(manifestStream))
                    {
                        foreach (var attrPair in manifestAttr)
                        {
                            // Each entry becomes one "Key = Value" line, such as "ProgramVersion =
                            // 1.2", which openProjectAction later splits at '=' and trims.
                            sw.WriteLine($"{attrPair.Key} = {attrPair.Value}");
                        }
                        sw.Flush();
                        // The memory stream is rewound after writing so the package copy starts
                        // from the first line.
                        manifestStream.Position = 0;
                        // The part is written inside the writer's using block, because disposing
                        // the StreamWriter also closes the memory stream.
                        saveWithRetries(() =>
                        {
                            packageManager.saveToPackageReplaceExisting(fileName, "/manifest.txt", manifestStream);
                        }, fileName);
                    }
                }

                //Собираем мусор, чтобы не засорять память большими массивами
                GC.Collect();

                //Получаем список PackageParts и сохраняем их в основном архиве
                Dictionary<string, string> resources = new Dictionary<string, string>();
                // The resources map lists every part name to keep. The three fixed parts are
                // always in it, and each resource key found below is added with its file path.
                resources.Add("/objects.xml", "/objects.xml");
                resources.Add("/data.csv", "/data.csv");
                resources.Add("/manifest.txt", "/manifest.txt");

                List<string> partNames = new List<string>();
                List<string> fileNames = new List<string>();
                List<KeyValuePair<string, string>> dublicateParts = new List<KeyValuePair<string, string>>();
                // For each object, only properties that isPropertySerializable accepts contribute
                // resources.
                for (int i = 0; i < objectList.Count; i++)
                {
                    IObject obj = objectList[i];
                    CResourceProperty[] resProperties = obj.getProperties<CResourceProperty>();
                    if (resProperties != null)
                    {
                        foreach (var resourceProperty in resProperties)
                        {
                            if (!obj.isPropertySerializable(resourceProperty) )
                                continue;

                            string resKey = resourceProperty.getResourceKey();
                            string resPath = resourceProperty.getResourcePath();

                            // When the resource file is gone but the property names a clone
                            // prototype, the prototype's part is queued to be copied under this
                            // property's key. The prototype key is then cleared, so the copy is
                            // requested only once.
                            if (!System.IO.File.Exists(resPath) && !String.IsNullOrWhiteSpace(resourceProperty.ClonePrototypeResourceKey))
                            {
                                dublicateParts.Add(new KeyValuePair<string, string>("/" + resourceProperty.ClonePrototypeResourceKey, "/" + resKey));
                                resourceProperty.ClonePrototypeResourceKey = String.Empty;
                            }


                            // Only files that exist on disk are copied into the package, each as
                            // part "/" + key.
                            if (!String.IsNullOrWhiteSpace(resPath) && System.IO.File.Exists(resPath))
                            {
                                partNames.Add("/" + resKey);
                                fileNames.Add(resPath);
                            }

                            // Keys are kept even when no file exists, so a part already in the
                            // package is not removed; for a repeated key, the first path seen
                            // wins.
                            if (!String.IsNullOrWhiteSpace(resKey) && !resources.ContainsKey("/" + resKey))
                                resources.Add("/" + resKey, resPath);
                        }
                    }

                    // One resource-list property per object supplies further key and path pairs,
                    // which are handled the same way.
                    CResourceListProperty resourceListProperty = obj.getProperty<CResourceListProperty>();
                    if (resourceListProperty == null || !obj.isPropertySerializable(resourceListProperty) )
                        continue;

                    foreach (var fileItem in resourceListProperty.getValue())
                    {
                        string resKey = fileItem.Key;
                        string resPath = fileItem.Value;

                        if (!String.IsNullOrWhiteSpace(resPath) && System.IO.File.Exists(resPath))
                        {
                            partNames.Add("/" + resKey);
                            fileNames.Add(resPath);
                        }

                        if (!String.IsNullOrWhiteSpace(resKey) && !resources.ContainsKey("/" + resKey))
                            resources.Add("/" + resKey, resPath);
                    }
                }

                // The order matters: files are written first, then prototype parts are copied, and
                // then removeNonUsingParts drops every part whose name is not a key of resources,
                // which keeps the copies just made.
                saveWithRetries(() =>
                {
                    packageManager.saveToPackageReplaceExisting(fileName, partNames.ToArray(), fileNames.ToArray(), onSaveResourcesProgress);
                }, fileName);


                saveWithRetries(() =>
                {
                    packageManager.dublicateParts(fileName, dublicateParts);
                }, fileName);


                //Удаляем ненужные ресурсы
                saveWithRetries(() =>
                {
                    packageManager.removeNonUsingParts(fileName, resources.Keys);
                }, fileName);

                // An autosave wrote to the backup name, so it leaves ProjectFileName, ProjectName
                // and IsModelChanged as they were.
                if (!isAutoSaveProject)
                {

                    //Обновляем информацию о проекте
                    FileInfo fi = new FileInfo(fileName);
                    // For example, "plan.xml" gives the project name "plan".
                    string projectName = System.IO.Path.GetFileNameWithoutExtension(fi.Name);
                    Buses.ParameterBus.setParameter("ProjectFileName", fileName);
                    Buses.ParameterBus.setParameter("ProjectName", projectName);
                    Buses.ParameterBus.setParameter("IsModelChanged", false);
                }


                this.updateProgress("SavingProject", 100);
            }
            catch (Exception ex)
            {
                // The error is shown on the main thread with the main window as owner, because
                // this method runs on a worker thread.
                Helpers.ThreadHelper.RunInMainThreadWait(() =>
                {
                    System.Windows.Window mainWindow = Buses.ParameterBus.getParameter<System.Windows.Window>("MainWindow", null);
                    string text = Properties.Resources.SaveProjectError + ": " + ex.Message;
                    System.Windows.MessageBox.Show(mainWindow, text);
                });
            }
        }

        /// <summary>
        /// Saving is split into progress bands: objects take 0 to 20, data 20 to 80 and resource
        /// files 80 to 100; objects at 50 show as 10.
        /// </summary>
        private void onSaveObjectsProgress(int progress)
        {
            this.updateProgress("SavingProject", (int)(progress * 0.2));
        }

        private void onSaveDataProgress(int progress)
        {
            // For example, data at 50 gives 20 + 30 = 50.
            this.updateProgress("SavingProject", (int)(20 + progress * 0.6));
        }

        private void onSaveResourcesProgress(int progress)
        {
            // For example, resources at 50 give 80 + 10 = 90.
            this.updateProgress("SavingProject", (int)(80 + progress * 0.2));
        }

        private void saveResources()
        {
        }


        /// <summary>
        /// Открывает проект в соответствии с переданными данными
        /// </summary>
        /// <param name="fileName"></param>
        private void openProjectAction(string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName))
                return;

            try
            {
                //Показываем progress
                this.updateProgress("LoadingProject", 0);

                //Загружем манифест и проверяем версии
                Dictionary<string, string> manifestAttr = new Dictionary<string, string>();
                // The package is opened read-only here and again for the objects, the old data and
                // the new data, and each using block closes it.
                using (ZipPackage package = (ZipPackage)Package.Open(fileName, FileMode.Open, FileAccess.Read))
                {
                    if (package.PartExists(new Uri("/manifest.txt", UriKind.Relative)))
                    {
                        Stream manifestStream = package.GetPart(new Uri("/manifest.txt", UriKind.Relative)).GetStream();
                        manifestStream.Position = 0;
                        using (StreamReader sr = new StreamReader(manifestStream))
                        {
                            string manifestLine;
                            while ((manifestLine = sr.ReadLine()) != null)
                            {
                                // A line "MinProgramVersion = 2.5" is trimmed into the key
                                // "MinProgramVersion" and the value "2.5". Lines without '=' are
                                // skipped, and any text after a second '=' is dropped.
                                string[] attrs = manifestLine.Split('=');
                                if (attrs.Length >= 2)
                                {
                                    string paramName = attrs[0].Trim();
                                    string paramValue = attrs[1].Trim();

                                    // A repeated key makes Add throw, which ends the load in the
                                    // outer catch with the open error message.
                                    manifestAttr.Add(paramName, paramValue);
                                }
                            }
                        }
                    }
                }

                //Проверяем версию программы
                if (!this.checkProgramVersion(manifestAttr))
                {
                    // When the package needs a newer program, the already cleared model is marked
                    // unchanged and progress is closed at 100 before the message is shown and the
                    // method returns.
                    Buses.ParameterBus.setParameter("IsModelChanged", false);
                    this.updateProgress("LoadingProject", 100);
                    System.Windows.MessageBox.Show(Properties.Resources.ProgramVersionError);
                    return;
                }

                //Разбираем основной пакет
                using (ZipPackage package = (ZipPackage)Package.Open(fileName, FileMode.Open, FileAccess.Read))
                {
                    //Получаем список объектов и разбираем его
                    Stream objStream = package.GetPart(new Uri("/objects.xml", UriKind.Relative)).GetStream();
                    // objects.xml is required: GetPart throws when it is missing, which ends the
                    // load in the catch below.
                    objStream.Position = 0;
                    ObjectListSerializer serializer = new XmlObjectListSerializer();
                    // Object loading fills the 0 to 30 band of the progress bar.
                    serializer.deserialize(objStream,this.onLoadObjectsProgress);
                }

                //Говорим, что создан пустой проект
                telrara.Buses.MessageBus.sendQuery((int)Info.QueryCode.RESTORE_POINTERS);

                //Обновляем информацию о проекте
                FileInfo fi = new FileInfo(fileName);
                string projectName = System.IO.Path.GetFileNameWithoutExtension(fi.Name);
                // The file name and project name are stored as soon as the objects are loaded,
                // before the data tables are read.
                Buses.ParameterBus.setParameter("ProjectFileName", fileName);
                Buses.ParameterBus.setParameter("ProjectName", projectName);
                Buses.ParameterBus.setParameter("IsModelChanged", false);

                Dictionary<string, List<IDataRecord>> dataDictionary = new Dictionary<string, List<IDataRecord>>();

                //Проверяем наличие старого data.xml
                using (ZipPackage package = (ZipPackage)Package.Open(fileName, FileMode.Open, FileAccess.Read))
                {
                    // An older package's data.xml is read first with the XML serializer, into the
                    // same dictionary that data.csv fills next.
                    if (package.PartExists(new Uri("/data.xml", UriKind.Relative)))
                    {
                        System.IO.Packaging.PackagePart storePackagePart = package.GetPart(new Uri("/data.xml", UriKind.Relative));
                        if (storePackagePart != null)
                        {
                            //Получаем данные и разбираем его
                            Stream datStream = storePackagePart.GetStream();
                            datStream.Position = 0;

                            //Если данные есть - то переводим старый формат в новый
                            DataSerializer serializer = new XMLDataSerializer();
                            serializer.deserialize(dataDictionary, datStream, this.onLoadDataProgress);
                        }

                    }
                }

                //Получаем данные новым способом
                using (ZipPackage package = (ZipPackage)Package.Open(fileName, FileMode.Open, FileAccess.Read))
                {
                    // data.csv is read with the CSV serializer. Both readers report through
                    // onLoadDataProgress, so a package with both parts runs the bar from 30 to 100
                    // twice.
                    if (package.PartExists(new Uri("/data.csv", UriKind.Relative)))
                    {
                            //Получаем данные и разбираем его
                            System.IO.Packaging.PackagePart storePackagePart = package.GetPart(new Uri("/data.csv", UriKind.Relative));
                        if (storePackagePart != null)
                        {
                            //Получаем данные и разбираем его
                            Stream datStream = storePackagePart.GetStream();
                            datStream.Position = 0;

                            DataSerializer serializer = new CSVDataSerializer();
                            serializer.deserialize(dataDictionary, datStream, this.onLoadDataProgress);
                        }

                    }
                }

                // The combined tables are handed over in a single SET_ALL_DATA query under "Data",
                // even when the dictionary is empty.
                IQuery dataQuery = new CQuery((int)Info.QueryCode.SET_ALL_DATA);
                dataQuery.setParameter("Data", dataDictionary);
                Buses.MessageBus.sendQuery(dataQuery);

                // The flag is cleared again after the data is set, so the opened project ends up
                // marked as unchanged.
                Buses.ParameterBus.setParameter("IsModelChanged", false);
                this.updateProgress("LoadingProject", 100);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(Properties.Resources.OpenProjectError + ": " + ex.Message);
            }
        }

        private void onLoadObjectsProgress(int progress)
        {
            // For example, objects at 50 give 15.
            this.updateProgress("LoadingProject", (int)(progress * 0.3));
        }

        private void onLoadDataProgress(int progress)
        {
            // For example, data at 50 gives 30 + 35 = 65.
            this.updateProgress("LoadingProject", (int)(30 + progress * 0.7));
        }

        private void checkModelChangesSaved(IQuery query)
        {
            //Если проект использовался, то спрашиваем нужно ли его сохранить
            bool isModelChanged = ParameterBus.getParameter<bool>("IsModelChanged", true);
            bool isOperationCancelled = false;
            // A missing "IsModelChanged" counts as changed and a missing "IsSaveProjectAllowed" as
            // allowed, so by default the user gets the three-way save prompt.
            if (isModelChanged)
            {
                //Запрашиваем пользователя
                if (ParameterBus.getParameter<bool>("IsSaveProjectAllowed", true))
                {
                    // Yes saves, No continues without saving, and Cancel stops the caller's
                    // operation.
                    System.Windows.MessageBoxResult result = System.Windows.MessageBox.Show(Properties.Resources.ProjectWasChanged, Properties.Resources.SaveChanges, System.Windows.MessageBoxButton.YesNoCancel, System.Windows.MessageBoxImage.Warning);
                    if (result == System.Windows.MessageBoxResult.Yes)
                    {
                        CQuery saveProject = new CQuery((int)Info.QueryCode.SAVE_PROJECT);
                        Buses.MessageBus.sendQuery(saveProject);
                        // If the Save As dialog was dismissed, the save query carries
                        // "IsOperationCancelled", and that cancels this operation too.
                        isOperationCancelled = saveProject.getParameter<bool>("IsOperationCancelled", false);
                        // "WaitSaveFinished" tells the caller that a save was started.
                        query.setParameter("WaitSaveFinished", true);
                    }
                    else if (result == System.Windows.MessageBoxResult.Cancel)
                    {
                        isOperationCancelled = true;
                    }
                }
                else
                {
                    //ДЕМО ВЕРСИЯ
                    System.Windows.MessageBoxResult result = System.Windows.MessageBox.Show(Properties.Resources.DemoSaveProjectLimited, Properties.Resources.DemoVersion, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Warning);
                    // When saving is not allowed, the prompt offers only Yes, which continues
                    // without saving, or No, which cancels.
                    if (result == System.Windows.MessageBoxResult.No)
                    {
                        isOperationCancelled = true;
                    }
                }
            }

            // The flag is always written and stays false unless the user cancelled.
            query.setParameter("IsOperationCancelled", isOperationCancelled);
        }

        /// <summary>
        /// Обновляет список с последними 7 файлами
        /// </summary>
        private void updateLastFileList()
        {
            // Nothing is recorded when saving is not allowed or when no project file name is set.
            if (!ParameterBus.getParameter<bool>("IsSaveProjectAllowed", true))
                return;
            string projectFileName = ParameterBus.getParameter<string>("ProjectFileName", string.Empty);
            if (string.IsNullOrWhiteSpace(projectFileName))
                return;

            //Получаем список
            List<string> fileNames = new List<string>();
            fileNames.Add(projectFileName);

            // Example: current "c.xml" with stored "a.xml", "C.XML" and "b.xml" gives the list
            // c.xml, a.xml, b.xml, because the case-insensitive match drops the old copy.
            for (int i = 1; i <= 7; i++)
            {
                string lastFileName = ConfigBus.getParameter<string>($"LastFileName{i}", string.Empty);
                if (!string.IsNullOrWhiteSpace(lastFileName) && !lastFileName.Equals(projectFileName, StringComparison.InvariantCultureIgnoreCase))
                    fileNames.Add(lastFileName);
            }


            // Entries are written from LastFileName1 onward. With seven other files an eighth slot
            // is written, but only slots 1 to 7 are read back, so the list keeps seven.
            for (int i = 0; i < fileNames.Count; i++)
            {
                string fileName = fileNames[i];
                ConfigBus.setParameter($"LastFileName{i + 1}", fileName);
            }

        }

        private void updateProgress(string title, int procent)
        {
            Utils.IProgressInfo progressInfo = new Utils.CProgressInfo();
            // Both title and message are the resource string whose name is title, such as
            // "SavingProject".
            progressInfo.Title = Properties.Resources.ResourceManager.GetString(title);
            progressInfo.Message = Properties.Resources.ResourceManager.GetString(title);
            progressInfo.Procent = procent;
            // Intermediate steps use a timeout of 5; the check below sets it to 0 once 100 is
            // reached.
            progressInfo.Timeout = 5;

            // Taskbar progress is set on the current process's main window, with 100 as the
            // maximum.
            IntPtr winHandle = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
            Helpers.TaskbarProgress.SetValue(winHandle, procent, 100);
            // At 100 or more the taskbar progress is reset and the timeout is set to 0.
            if (procent >= 100)
            {
                progressInfo.Timeout = 0;
                Helpers.TaskbarProgress.Reset(winHandle);
            }

            Buses.MessageBus.sendMessage((int)Info.MessageCode.SHOW_PROGRESS, progressInfo);
        }

        /// <summary>
        /// Generates project package header
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, string> getProjectInfo()
        {
            // Missing bus values are written as "0.00". Of the three keys, only
            // "MinProgramVersion" is read back, by checkProgramVersion.
            return new Dictionary<string, string>()
            {
                { "ProgramVersion", Buses.ParameterBus.getParameter<string>("ProgramVersionString", "0.00")},
                { "MinProgramVersion", Buses.ParameterBus.getParameter<string>("MinProgramVersionString", "0.00") },
                { "MaxProgramVersion", Buses.ParameterBus.getParameter<string>("MaxProgramVersionString", "0.00") },
            };
        }

        /// <summary>
        /// Проверяет возможность работы с пакетом на основании его заголовка
        /// </summary>
        /// <param name="projectInfo"></param>
        /// <returns></returns>
        private bool checkProgramVersion(Dictionary<string, string> projectInfo)
        {
            // Null info, a missing key or a blank value all allow opening, so a package without a
            // manifest still opens.
            if (projectInfo == null)
                return true;

            if (!projectInfo.ContainsKey("MinProgramVersion"))
                return true;
            string minProgramVersion = projectInfo["MinProgramVersion"];
            if (string.IsNullOrWhiteSpace(minProgramVersion))
                return true;

            // Only the first two dot-separated numbers count, so "2.5.7" gives 2 and 5; a part
            // that fails to parse stays 0.
            string[] progParams = minProgramVersion.Split('.');
            int minProgVersion = 0;
            int minProgSubVersion = 0;

            if (progParams.Length >= 1)
                int.TryParse(progParams[0], out minProgVersion);
            if (progParams.Length >= 2)
                int.TryParse(progParams[1], out minProgSubVersion);
            
                
            int curProgVersion = Buses.ParameterBus.getParameter<int>("ProgramVersion");
            int curProgSubVersion = Buses.ParameterBus.getParameter<int>("ProgramSubversion");

            // Example: a minimum of 2.5 fails against a running 2.3, since 5 > 3, but passes
            // against 3.0 because the major number is higher.
            if (minProgVersion > curProgVersion)
                return false;
            else if (minProgVersion == curProgVersion && minProgSubVersion > curProgSubVersion)
                return false;

            return true;

        }
    }
}

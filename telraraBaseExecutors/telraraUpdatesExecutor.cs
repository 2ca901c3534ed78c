/*
 * Checks a version list on a server for a newer release of the running program. If the user
 * agrees, it downloads the installer to the temp folder, checks its Authenticode signature with
 * WinVerifyTrust, starts it and closes the main window. execute reads the list and compares
 * versions, and showNeedUpdateMessage asks the user on the UI thread. The download runs on a
 * BeginInvoke worker, and its callback passes the file to installUpdates, which moves back to the
 * UI thread. A version the user chose to skip is stored in the config bus and not offered again.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace telrara.Executors
{
    public class telraraUpdatesExecutor : CExecutor
    {
        public override void initialize()
        {
            base.initialize();
            this.addOperationCode((int)Info.QueryCode.CHECK_UPDATES);
        }

        public override void execute(IQuery query)
        {
            if (query == null)
                return;

            // Without a "url" parameter nothing is checked; "UpdatesUrl" is the installer address
            // and is used only if the user accepts.
            string versionListUrl = query.getParameter("url", "");
            if (string.IsNullOrWhiteSpace(versionListUrl))
                return;

            string updatesUrl = query.getParameter("UpdatesUrl", "");

            //проверяем наличие обновлений
            string programShortName = Buses.ParameterBus.getParameter<string>("ProgramShortName");
            int programVersion = Buses.ParameterBus.getParameter<int>("ProgramVersion");
            int programSubversion = Buses.ParameterBus.getParameter<int>("ProgramSubversion");
            int programBuild = Buses.ParameterBus.getParameter<int>("ProgramBuild");

            // Any failure while fetching or reading the list ends the check without a message.
            try
            {
                // The program short name is sent as the request's user agent.
                System.Net.HttpWebRequest request = System.Net.WebRequest.Create(versionListUrl) as System.Net.HttpWebRequest;
                request.UserAgent = programShortName;

                using System.Net.HttpWebResponse response = request.GetResponse() as System.Net.HttpWebResponse;
                using System.IO.Stream stream = response.GetResponseStream();

                using System.IO.StreamReader sr = new System.IO.StreamReader(stream);
                string data = "";

                int lineIndex = 0;
                int serverProgramVersion = 0;
                int serverProgramSubversion = 0;
                int serverProgramBuild = 0;

                // Reading stops at the end of the stream or at the first line that starts with the
                // program short name.
                while (data != null)
                {
                    lineIndex++;
                    data = sr.ReadLine();
                    if (!string.IsNullOrWhiteSpace(data))
                    {
                        if (data.StartsWith(programShortName))
                        {
                            // A matching line has the form name;version;subversion;build, such as
                            // "App;2;1;15". With fewer than four fields the loop stops and all
                            // three server numbers stay 0, so no update is offered.
                            string[] dataItems = data.Split(';');
                            if (dataItems.Length < 4)
                                break;

                            // Fields that fail to parse are left at 0.
                            int.TryParse(dataItems[1], out serverProgramVersion);
                            int.TryParse(dataItems[2], out serverProgramSubversion);
                            int.TryParse(dataItems[3], out serverProgramBuild);
                            break;
                        }
                    }
                }

                // Versions are compared by major, then minor, then build number. For example,
                // server 2.1.15 against running 2.1.10 is newer only through the build number, 15
                // > 10.
                if ((serverProgramVersion > programVersion) ||
                    (serverProgramVersion == programVersion && serverProgramSubversion > programSubversion) ||
                    (serverProgramVersion == programVersion && serverProgramSubversion == programSubversion && serverProgramBuild > programBuild)
                    )
                {
                    // This builds a name such as "App 2.1.15"; that exact string is compared with,
                    // and stored as, "SkipUpdatesVersion".
                    string serverProgramName = string.Format("{0} {1}.{2}.{3}", programShortName, serverProgramVersion, serverProgramSubversion, serverProgramBuild);

                    if (Buses.ConfigBus.getParameter<string>("SkipUpdatesVersion", "") == serverProgramName)
                        //пропускаем данное обновление и не задаём вопросов
                        return;
                    this.showNeedUpdateMessage(serverProgramName, updatesUrl);

                }

            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Выводит сообщение о том, что доступна новая версия программы.
        /// А также диалог с вопросом о том, как следует поступить.
        /// </summary>
        /// <param name="serverProgramName"></param>
        private void showNeedUpdateMessage(string serverProgramName, string updatesUrl)
        {
            System.Windows.Window mainWindow = Buses.ParameterBus.getParameter<System.Windows.Window>("MainWindow");
            if (mainWindow == null)
                return;

            // When called from another thread, the method runs itself again synchronously on the
            // window's dispatcher and then returns.
            if (!mainWindow.Dispatcher.CheckAccess())
            {
                mainWindow.Dispatcher.Invoke(new Action<string, string>(this.showNeedUpdateMessage), serverProgramName, updatesUrl);
                return;
            }

            //отображаем форму
            Controls.UpdatesDialog updateDialog = new Controls.UpdatesDialog();
            updateDialog.setVersion(serverProgramName);
            updateDialog.ShowDialog();

            Controls.UpdatesDialog.UpdatesDialogResult result = updateDialog.getDialogResult();
            // MAYBE stores nothing, so the same version is offered again at the next check.
            if (result == Controls.UpdatesDialog.UpdatesDialogResult.MAYBE)
                return;

            // SKIP stores the exact version name, which execute compares before asking again.
            if (result == Controls.UpdatesDialog.UpdatesDialogResult.SKIP)
            {
                Buses.ConfigBus.setParameter("SkipUpdatesVersion", serverProgramName);
                return;
            }

            //Пользователь указал "Да"
            //Запускаем загрузку
            Action<string> updatesDownloadAction = this.downloadUpdates;
            Buses.MessageBus.sendQuery((int)Info.QueryCode.SET_LONG_OPERATION_START);
            // The URL is passed both as the argument and as the async state, so onDownloadFinished
            // can rebuild the downloaded file path; the long operation started here ends in that
            // callback.
            updatesDownloadAction.BeginInvoke(updatesUrl, onDownloadFinished, updatesUrl);
        }

        /// <summary>
        /// Runs on the worker thread after downloadUpdates returns; EndInvoke completes the
        /// delegate call, and downloadUpdates catches its own exceptions.
        /// </summary>
        private void onDownloadFinished(IAsyncResult result)
        {
            ((Action<string>)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate).EndInvoke(result);
            Buses.MessageBus.sendQuery((int)Info.QueryCode.SET_LONG_OPERATION_END);

            string updatesUrl = result.AsyncState as string;
            if (string.IsNullOrWhiteSpace(updatesUrl))
                return;

            //Получаем имя файла
            string downloadedFile = System.IO.Path.GetTempPath() + System.IO.Path.GetFileName(updatesUrl);
            // The path is built the same way as in downloadUpdates: the temp folder plus the last
            // segment of the URL, such as "setup.exe".
            installUpdates(downloadedFile);
        }

        /// <summary>
        /// Загружает обновления
        /// </summary>
        private void downloadUpdates(string url)
        {
            // The file name comes from the URL, so two updates with the same file name overwrite
            // each other in the temp folder.
            string downloadPath = System.IO.Path.GetTempPath() + System.IO.Path.GetFileName(url);
            try
            {
                using System.Net.WebResponse response =  
                System.Net.WebRequest.Create(url).GetResponse();
                using System.IO.Stream stream = response.GetResponseStream();
                // ContentLength is -1 when the server sends no length, and then the percentage
                // stays at 0.
                long fileSize = response.ContentLength;

                const int BUFFER_SIZE = 1024;
                using (System.IO.FileStream fs = new System.IO.FileStream(downloadPath, System.IO.FileMode.Create))
                {
                    int bytesRead = 0;
                    long totalBytesRead = 0;
                    byte[] buffer = new byte[BUFFER_SIZE];

                    while ((bytesRead = stream.Read(buffer, 0, BUFFER_SIZE)) > 0)
                    {
                        fs.Write(buffer, 0, bytesRead);
                        totalBytesRead += bytesRead;
                        int procent = 0;
                        if (fileSize > 0)
                        {
                            // For example, 512 KB read out of 2048 KB gives 25.
                            procent = (int)(((float)totalBytesRead / fileSize) * 100f);
                        }
                        // Progress is reported after every chunk of up to 1024 bytes.
                        updateProgress("DownloadingUpdates", procent);
                    }
                }

            }
            catch(Exception ex)
            {
                //Недокачанный файл не должен запуститься как установщик
                System.IO.File.Delete(downloadPath);
            }
        }

        /// <summary>
        /// Устанавливает обновления
        /// </summary>
        /// <param name="fileName"></param>
        private void installUpdates(string fileName)
        {
            System.Windows.Window mainWindow = Buses.ParameterBus.getParameter<System.Windows.Window>("MainWindow");
            if (mainWindow == null)
                return;

            if (!mainWindow.Dispatcher.CheckAccess())
            {
                // This uses the same dispatcher hop as showNeedUpdateMessage, because the download
                // callback runs on a worker thread.
                mainWindow.Dispatcher.Invoke(new Action<string>(this.installUpdates), fileName);
                return;
            }



            //Запускаем устанавливающий модуль и закрываем основную программу
            if (!System.IO.File.Exists(fileName))
            {
                // A failed download has already deleted its file, so that case ends here with the
                // not-found message.
                System.Windows.MessageBox.Show(string.Format(Properties.Resources.FileNotFoundError, fileName));
                return;
            }

            //Запускаем только установщик с действительной цифровой подписью
            if (!isSignatureValid(fileName))
            {
                System.Windows.MessageBox.Show(string.Format(Properties.Resources.UpdateSignatureError, fileName));
                return;
            }

            // The installer is started, and the main window closed, only after the file exists and
            // its signature checks out.
            System.Diagnostics.Process.Start(fileName);
            //Работу программы завершаем
            mainWindow.Close();

        }

        /// <summary>
        /// Works like the project progress helper, but without taskbar progress.
        /// </summary>
        private void updateProgress(string title, int procent)
        {
            Utils.IProgressInfo progressInfo = new Utils.CProgressInfo();
            progressInfo.Title = Properties.Resources.ResourceManager.GetString(title);
            progressInfo.Message = Properties.Resources.ResourceManager.GetString(title);
            progressInfo.Procent = procent;
            progressInfo.Timeout = 5;
            if (procent >= 100)
                progressInfo.Timeout = 0;

            Buses.MessageBus.sendMessage((int)Info.MessageCode.SHOW_PROGRESS, progressInfo);
        }

        /// <summary>
        /// Проверяет цифровую подпись Authenticode файла (WinVerifyTrust)
        /// </summary>
        private static bool isSignatureValid(string fileName)
        {
            // Each cbStruct holds its structure's marshaled size. The file info is copied to
            // unmanaged memory because WinTrustData refers to it by pointer.
            WinTrustFileInfo fileInfo = new WinTrustFileInfo { cbStruct = Marshal.SizeOf(typeof(WinTrustFileInfo)), pcwszFilePath = fileName };
            IntPtr pFile = Marshal.AllocHGlobal(fileInfo.cbStruct);
            Marshal.StructureToPtr(fileInfo, pFile, false);
            try
            {
                //WTD_UI_NONE, WTD_REVOKE_NONE, WTD_CHOICE_FILE
                WinTrustData data = new WinTrustData { cbStruct = Marshal.SizeOf(typeof(WinTrustData)), dwUIChoice = 2, dwUnionChoice = 1, pFile = pFile };
                // Only a return value of 0 counts as valid; any other status, including one for an
                // unsigned file, gives false.
                return WinVerifyTrust(IntPtr.Zero, WINTRUST_ACTION_GENERIC_VERIFY_V2, ref data) == 0;
            }
            finally
            {
                // DestroyStructure frees the path string that StructureToPtr marshaled, and
                // FreeHGlobal then frees the block itself.
                Marshal.DestroyStructure(pFile, typeof(WinTrustFileInfo));
                Marshal.FreeHGlobal(pFile);
            }
        }

        /// <summary>
        /// This is the well-known action identifier for generic Authenticode policy verification.
        /// </summary>
        private static readonly Guid WINTRUST_ACTION_GENERIC_VERIFY_V2 = new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE");

        [DllImport("wintrust.dll", CharSet = CharSet.Unicode)]
        private static extern int WinVerifyTrust(IntPtr hwnd, [MarshalAs(UnmanagedType.LPStruct)] Guid pgActionID, ref WinTrustData pWVTData);

        /// <summary>
        /// Field order and types mirror the native WINTRUST_FILE_INFO structure, with the path
        /// marshaled as a pointer to a Unicode string.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct WinTrustFileInfo
        {
            public int cbStruct;
            public string pcwszFilePath;
            public IntPtr hFile;
            public IntPtr pgKnownSubject;
        }

        /// <summary>
        /// Field order mirrors the native WINTRUST_DATA structure; fields not set in
        /// isSignatureValid stay zero.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct WinTrustData
        {
            public int cbStruct;
            public IntPtr pPolicyCallbackData;
            public IntPtr pSIPClientData;
            public int dwUIChoice;
            public int fdwRevocationChecks;
            public int dwUnionChoice;
            public IntPtr pFile;
            public int dwStateAction;
            public IntPtr hWVTStateData;
            public IntPtr pwszURLReference;
            public int dwProvFlags;
            public int dwUIContext;
        }

    }
}

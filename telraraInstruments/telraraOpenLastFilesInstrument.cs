/*
 * Builds a recent-files menu from menu items registered under eight names and one separator, with
 * captions taken from the LastFileName1, LastFileName2 and following configuration entries. Each
 * linked MenuItem is stored in link order and gets a click handler. Linking the separator triggers
 * the first refresh, and the list is refreshed again whenever a project finishes opening or
 * saving. A click opens the file held in the item's Tag, using the same unsaved-changes check as
 * the other project instruments, and can defer the open until a running save finishes.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using telrara.Buses;
using telrara.Executors;
using telrara.Objects;
using telrara.Properties;

namespace telrara.Instruments
{
    public class telraraOpenLastFilesInstrument : CPushButtonInstrument
    {
        // ==========
        //   События
        // ==========
        // =============
        //   Константы
        // =============
        // =============
        //   Переменные
        // =============
        private readonly List<MenuItem> _menuItems = new List<MenuItem>();
        /// <summary>
        /// Stays null until a Separator control is linked; until then the refresh skips separator
        /// handling.
        /// </summary>
        private Separator _separator;
        /// <summary>
        /// Together with the next field, records an open that is deferred until the current project
        /// save finishes.
        /// </summary>
        private bool _isOpenAfterProjectSave = false;
        /// <summary>
        /// The file name is captured at click time because the list, and with it each item's Tag,
        /// is rebuilt before the deferred open is sent.
        /// </summary>
        private string _AfterProjectSave_OpenFileName = string.Empty;

        // ===============================
        //   Открытые методы и свойства
        // ===============================
        public override void initialize()
        {
            base.initialize();

            addComponentName("mnuLastFile1");
            addComponentName("mnuLastFile2");
            addComponentName("mnuLastFile3");
            addComponentName("mnuLastFile4");
            addComponentName("mnuLastFile5");
            addComponentName("mnuLastFile6");
            addComponentName("mnuLastFile7");
            addComponentName("mnuLastFile8");
            addComponentName("sprLastFilesSeparator");

            // подписываемся на уведомления
            MessageBus.subscribeToMessage((int)Info.MessageCode.PROJECT_OPEN_FINISHED, onProjectOpenFinished);
            MessageBus.subscribeToMessage((int)Info.MessageCode.PROJECT_SAVE_FINISHED, onProjectSaveFinished);
        }

        // обработка уведомлений
        private void onProjectOpenFinished(object arg)
        {
            updateLastFilesList();
        }

        private void onProjectSaveFinished(object arg)
        {
            // The list is rebuilt before the deferred open is sent, and that open uses the stored
            // name.
            updateLastFilesList();

            if (_isOpenAfterProjectSave)
            {
                _isOpenAfterProjectSave = false;
                IQuery query = new CQuery((int)Info.QueryCode.OPEN_PROJECT);
                query.setParameter("FileName", _AfterProjectSave_OpenFileName);
                MessageBus.sendQueryInMainThread(query);
            }
        }

        // переопределяем прикрепление компонента
        public override void linkWithControl(object control)
        {
            // Controls other than MenuItem or Separator are handled only by the base class.
            base.linkWithControl(control);

            if (control is MenuItem)
            {
                MenuItem item = control as MenuItem;
                // Link order decides what each item shows: the first linked item shows the first
                // valid configured file.
                _menuItems.Add(item);
                item.Click += item_Click;
            }
            else if (control is Separator)
            {
                _separator = control as Separator;
                // This refresh fills only the items already linked; items linked afterwards stay
                // as they are until the next open or save notification.
                updateLastFilesList();
            }
        }

        // ======================
        //   Закрытые методы и свойства
        // ======================
        private void item_Click(object sender, RoutedEventArgs e)
        {
            MenuItem item = sender as MenuItem;
            if (item == null)
            {
                return;
            }

            // An empty or whitespace Tag, as on an item that was never filled, ends the click
            // quietly.
            string fileName = item.Tag as string;
            if (string.IsNullOrWhiteSpace(fileName))
            {
                return;
            }
            if (!File.Exists(fileName))
            {
                // A file removed since the last refresh is reported with a formatted message and
                // is not opened.
                MessageBox.Show(string.Format(Resources.FileNotFoundError, fileName));
                return;
            }

            // When project saving is disabled by parameter, the file opens without checking for
            // unsaved changes.
            if (ParameterBus.getParameter<bool>("IsSaveProjectAllowed", true))
            {
                IQuery query = new CQuery((int)Info.QueryCode.CHECK_MODEL_CHANGES_SAVED);
                MessageBus.sendQuery(query);

                if (query.getParameter<bool>("IsOperationCancelled"))
                {
                    return;
                }
                else if (query.getParameter<bool>("WaitSaveFinished"))
                {
                    _isOpenAfterProjectSave = true;
                    _AfterProjectSave_OpenFileName = fileName;
                    return;
                }
            }

            // Opens directly, passing the file name as the FileName parameter.
            MessageBus.sendQuery((int)Info.QueryCode.OPEN_PROJECT, "FileName", fileName);
        }

        private void updateLastFilesList()
        {
            // Without a main window there is no dispatcher to check, so nothing is refreshed.
            Window window = ParameterBus.getParameter<Window>("MainWindow");
            if (window == null)
            {
                return;
            }

            // Notifications may arrive on another thread; in that case the refresh reposts itself
            // asynchronously to the window's dispatcher and returns.
            if (!window.Dispatcher.CheckAccess())
            {
                window.Dispatcher.BeginInvoke(new System.Action(updateLastFilesList));
                return;
            }

            List<string> fileNames = new List<string>();

            // заполняем список
            for (int i = 0; i < _menuItems.Count; i++)
            {
                // Every item is hidden first, so slots beyond the valid file count stay collapsed.
                _menuItems[i].Visibility = Visibility.Collapsed;
                // Slots are read only up to the number of linked items; with eight items these are
                // LastFileName1 to LastFileName8.
                string fileName = ConfigBus.getParameter<string>("LastFileName" + (i + 1), string.Empty);
                if (!string.IsNullOrEmpty(fileName))
                {
                    FileInfo fileInfo = new FileInfo(fileName);
                    // Missing or zero-length files are dropped and later names move up: if slot 1
                    // is missing and slot 2 exists, the first item shows slot 2's file.
                    if (fileInfo.Exists && fileInfo.Length > 0)
                    {
                        fileNames.Add(fileName);
                    }
                }
            }

            // заполняем меню
            for (int i = 0; i < fileNames.Count; i++)
            {
                MenuItem item = _menuItems[i];
                item.Visibility = Visibility.Visible;
                string fileName = fileNames[i];
                item.Tag = fileName;
                string caption = fileName;
                string[] dirs = caption.Split('\\');
                // A path longer than 50 characters with at least four backslash-separated parts
                // keeps only its first part, an ellipsis folder and its last two parts, giving for
                // example C:\...\Model\file.ext.
                if ((caption.Length > 50) && (dirs.Length > 3))
                {
                    caption = dirs[0] + @"\..." + @"\" + dirs[dirs.Length - 2] + @"\" + dirs[dirs.Length - 1];
                }
                // Underscores are doubled because WPF menu headers treat a single underscore as an
                // access-key marker.
                item.Header = caption.Replace("_", "__");
            }

            // управляем разделителем
            if (_separator != null)
            {
                // The separator is shown only when at least one file entry is visible.
                if (fileNames.Count > 0)
                {
                    _separator.Visibility = Visibility.Visible;
                }
                else
                {
                    _separator.Visibility = Visibility.Collapsed;
                }
            }
        }
    }
}

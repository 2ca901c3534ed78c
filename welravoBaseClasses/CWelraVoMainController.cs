/*
 * Application main controller that names the libraries to load, creates the transaction model,
 * applies auto-save settings and links a new instrument controller to the main viewport. After
 * base initialization it asks the grid to reread its settings and then sets the auto-save
 * interval.
 */
using System.Collections.Generic;
using telrara.Controllers;
using telrara.Model;
using System.Windows;
using telrara.Instruments;
using telrara.Buses;
using System.IO;
using welravo.Model;

namespace welravo
{
	public class CWelraVoMainController : CMainController
	{
		public CWelraVoMainController(Window mainWindow) : base(mainWindow) { }

		protected override void initialize(Window mainWindow)
		{
			_need_dlls.AddRange(new string[] { "telraraBaseClasses.dll", "telraraBaseExecutors.dll", "telraraInstruments.dll", "CalcHelper.dll", "enigma_ide64.dll"
				, "welravoBaseClasses.dll", "welravoExecutors.dll", "welravoInstruments.dll", "welravoObjects.dll", "welravoViews.dll" });

			base.initialize(mainWindow);
			// сетка берёт шаг, видимость и привязку из загруженных настроек
			MessageBus.sendMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_GRID_CHANGE);

			UpdateAutoSave();
		}
		public override IModel CreateModel() { return new CWelraVoTransactionModel(); }

		public void UpdateAutoSave()
		{
			// An empty or missing project path skips the permission check, so auto-save stays
			// allowed unless it is disabled in settings.
			var filename = ParameterBus.getParameter<string>("ProjectFileName", string.Empty);
			var hasWritePermission = true;
			if (File.Exists(filename))
			{
				hasWritePermission = Utils.HasFolderWritePermission(new FileInfo(filename).DirectoryName);
			}
			// An interval of 0 is passed when the project folder is not writable or auto-save is
			// switched off; otherwise the configured minutes are used, default 10.
			if (!hasWritePermission || !ConfigBus.getParameter<bool>("IsAutoSaveEveryEnabled", true))
				_model.SetTimeAutoSaveProject(0);
			else
				_model.SetTimeAutoSaveProject(ConfigBus.getParameter<int>("AutoSaveEveryIntervalMinutes", 10));
		}


		protected override CInstrumentController CreateInstrumentController()
		{
			var controller = new CWelraVoInstrumentController();
			(ParameterBus.getParameter<Window>("MainWindow").FindName("viewportLayout1") as WelraVoEyeshot.WelraVoEyeshotViewportLayout)?.SetController(controller);
			return controller;
		}
	}
}

/*
 * Renders an Eyeshot viewport to bitmaps: one image per entity, one image of several entities, or
 * a screenshot of a selected object saved to a file. Each render is wrapped in a disposable that
 * saves the camera first and, when disposed, releases the forced size, restores the camera and
 * repaints. CreateScreenshot reruns itself on the UI thread if needed. It sizes the viewport to
 * the configured aspect ratio, switches the shared 2D/3D flag, selects and zooms to the object,
 * then saves the image. Afterwards it restores the flag and the previous selection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using telrara.Model;
using telrara.Objects;
using telrara.Helpers;
using System.Drawing.Imaging;
using telrara.Buses;
using System.Windows;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using welravo.BaseClasses;
using System.Linq;
using ConfigBusBuffers = welravo.BaseClasses.ConfigBusBuffers;

namespace welravo
{
    public static class ViewportLayoutImageSaver
    {
        /// <summary>
        /// Ties a temporary viewport resize and camera change to a using block, so the caller's
        /// view comes back when the block ends.
        /// </summary>
        private class ViewportLayoutStateStorage : IDisposable
        {
            private readonly Camera _old_camera;
            private readonly devDept.Eyeshot.Model _viewportLayout = null;
            public ViewportLayoutStateStorage(devDept.Eyeshot.Model viewportLayout)
            {
                _viewportLayout = viewportLayout;
                _viewportLayout.SaveView(out _old_camera);
            }
            public void Dispose()
            {
                // Setting Width and Height to NaN removes the explicit size set inside the using
                // block, so the control sizes from its layout again.
                _viewportLayout.Width = double.NaN;
                _viewportLayout.Height = double.NaN;
                _viewportLayout.RestoreView(_old_camera);
                _viewportLayout.Invalidate();
            }
        }
        /// <summary>
        /// Every bitmap is left undisposed and passed to the caller, who owns it.
        /// </summary>
        public static List<Image> GetImagesForEachEntity(devDept.Eyeshot.Model viewportLayout, List<Entity> entities, double width, double height)
        {
            List<Image> result = new List<Image>();
            using (new ViewportLayoutStateStorage(viewportLayout))
            {
                viewportLayout.Width = width;
                viewportLayout.Height = height;
                // Runs pending UI work after the resize so the new size is applied before zooming
                // and rendering.
                ThreadHelper.DoEvents();
                // One reused list is seeded with null so that index 0 can be overwritten by each
                // entity in turn.
                var temp_entity_list = new List<Entity>() { null };
                foreach (var entity in entities)
                {
                    temp_entity_list[0] = entity;
                    viewportLayout.ZoomFit(temp_entity_list, false);
                    viewportLayout.Invalidate();
                    Bitmap image = viewportLayout.RenderToBitmap(1.0);
                    result.Add(image);
                }
            }
            return result;
        }
        /// <summary>
        /// All entities are fitted together and rendered into a width by height rectangle,
        /// truncated to whole pixels.
        /// </summary>
        public static Bitmap GetImageForEntities(devDept.Eyeshot.Model viewportLayout, List<Entity> entities, double width, double height)
        {
            Bitmap result = null;
            using (new ViewportLayoutStateStorage(viewportLayout))
            {
                viewportLayout.Width = width;
                viewportLayout.Height = height;
                ThreadHelper.DoEvents();
                viewportLayout.ZoomFit(entities, false);
                viewportLayout.Invalidate();
                result = viewportLayout.RenderToBitmap(new Rectangle(0, 0, (int)width, (int)height), 1.0, true, true);
            }
            return result;
        }
        public static void CreateScreenshot(IObject selectedObject, ImageFormat format, string filename)
        {
            var mainWindow = ParameterBus.getParameter<Window>("MainWindow");
            // With no registered main window, nothing is saved and no error is raised.
            if (mainWindow == null)
                return;
            if (mainWindow.Dispatcher.CheckAccess() == false)
            {
                // Invoke blocks until the recursive call finishes on the dispatcher thread, where
                // CheckAccess succeeds.
                mainWindow.Dispatcher.Invoke(new Action<IObject, ImageFormat, string>(CreateScreenshot), selectedObject, format, filename);
                return;
            }
            try
            {

                devDept.Eyeshot.Model viewportLayout = mainWindow.FindName("viewportLayout1") as devDept.Eyeshot.Model;
                // If the named element is missing or is not an Eyeshot model, the method returns
                // silently.
                if (viewportLayout == null)
                    return;
                // For a group, the model comes from its first member; an empty group makes First
                // throw, and the catch below wraps that.
                IModel model = selectedObject is CGroupObject ? (selectedObject as CGroupObject).getObjects().First().Model : selectedObject.Model;
                IFactory factory = model.getFirstObject<IFactory>();
                ICursor cursor = model.Cursor;
                IObject prevSelectedObject = cursor.Object;
                using (new ViewportLayoutStateStorage(viewportLayout))
                {

                    // Height is derived from the current width; for example, ActualWidth 1330 with
                    // 4:3 gives 1330 / 1.33 = 1000. Any unrecognised value falls to 16:9.
                    switch ((ConfigBusBuffers.AspectRatio)factory.ReportImagesAspectRatio)
                    {
                        case ConfigBusBuffers.AspectRatio.Ratio4_3:
                            viewportLayout.Height = viewportLayout.ActualWidth / 1.33;
                            break;
                        case ConfigBusBuffers.AspectRatio.Ratio3_2:
                            viewportLayout.Height = viewportLayout.ActualWidth / 1.5;
                            break;
                        default: // 16:9
                            viewportLayout.Height = viewportLayout.ActualWidth / 1.78;
                            break;
                    }

                    bool screenshot2D = ConfigBus.getParameter<bool>("IsReportScreenShot2D", false);
                    bool original2D = ConfigBus.getParameter<bool>("Is2DView", false);
                    // The 2D flag is switched to the report setting, and the update message goes
                    // out only when the mode really changes, so the viewport redraws in that mode.
                    ConfigBus.setParameter("Is2DView", screenshot2D);
                    if (screenshot2D != original2D)
                        MessageBus.sendMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_UPDATE_2D3D_VIEW, null);

                    // The isometric view is applied only for 3D screenshots.
                    if (!screenshot2D)
                        viewportLayout.SetView(viewType.FrontTopLeftIso, false, false);

                    cursor.Object = selectedObject; // Выделить объект

                    // A group selection expands to its members, and a single object becomes a
                    // one-element array.
                    var selectedObjects = selectedObject is CGroupObject ? (selectedObject as CGroupObject).getObjects() : new IObject[] { selectedObject };
                    List<Entity> entities = new List<Entity>();
                    foreach (var entity in viewportLayout.Entities)
                    {
                        if (entity.EntityData == null)
                            continue;
                        var entityObjects = entity.EntityData is CGroupObject ? (entity.EntityData as CGroupObject).getObjects() : new IObject[] { entity.EntityData as IObject };
                        // An entity counts only if every object it represents is in the selection,
                        // so entities tied partly to other objects are left out.
                        if (entityObjects.All(x => selectedObjects.Contains(x)))
                            entities.Add(entity);
                    }
                    // Zooms to the matched entities if any were found; otherwise it fits the whole
                    // scene.
                    if (entities.Any())
                        viewportLayout.ZoomFit(entities, false, 60);
                    else
                        viewportLayout.ZoomFit(false, 20);
                    viewportLayout.Invalidate();
                    ThreadHelper.DoEvents();

                    // Renders at the factory's report resolution, and the bitmap is disposed once
                    // it is saved.
                    using (Bitmap image = viewportLayout.RenderToBitmap(
                        new Rectangle(0, 0, (int)viewportLayout.Width, (int)viewportLayout.Height),
                        factory.ReportImagesResolution, true, true))
                    {
                        // JPEG uses an explicit encoder at quality 80, while other formats use the
                        // default encoder.
                        if (format == ImageFormat.Jpeg)
                        {
                            ImageCodecInfo myImageCodecInfo;
                            EncoderParameters myEncoderParameters;
                            CreateInfoParameters(out myImageCodecInfo, out myEncoderParameters);
                            image.Save(filename, myImageCodecInfo, myEncoderParameters);
                            myEncoderParameters.Dispose();
                        }
                        else
                            image.Save(filename, format);
                    }
                    // Restores the caller's 2D flag and sends the message again, but only if it
                    // was changed above.
                    ConfigBus.setParameter("Is2DView", original2D);
                    if (screenshot2D != original2D)
                        MessageBus.sendMessage((int)Info.WelraVoMessageCode.EYESHOTVIEWPORTLAYOUT_UPDATE_2D3D_VIEW, null);
                }
                // Selection is restored after the using block has already put back the size and
                // camera.
                cursor.Object = prevSelectedObject;
            }
            catch (Exception ex)
            {
                // Errors are rethrown as ScreenshotException with the target file name added.
                throw new ScreenshotException(ex, $"Имя файла: {filename}");
            }
        }
        /// <summary>
        /// Returns the JPEG codec, which can be null, and a one-entry quality-80 parameter set; the
        /// caller must dispose the EncoderParameters.
        /// </summary>
        public static void CreateInfoParameters(out ImageCodecInfo myImageCodecInfo, out EncoderParameters myEncoderParameters)
        {
            myImageCodecInfo = GetEncoderInfo("image/jpeg");

            System.Drawing.Imaging.Encoder myEncoder = System.Drawing.Imaging.Encoder.Quality;
            myEncoderParameters = new EncoderParameters(1);
            EncoderParameter myEncoderParameter = new EncoderParameter(myEncoder, 80L);
            myEncoderParameters.Param[0] = myEncoderParameter;
        }
        /// <summary>
        /// Linear search of installed encoders by exact MIME type, returning null when none
        /// matches.
        /// </summary>
        private static ImageCodecInfo GetEncoderInfo(String mimeType)
        {
            int j;
            ImageCodecInfo[] encoders;
            encoders = ImageCodecInfo.GetImageEncoders();
            for (j = 0; j < encoders.Length; ++j)
            {
                if (encoders[j].MimeType == mimeType)
                    return encoders[j];
            }
            return null;
        }
    }
}

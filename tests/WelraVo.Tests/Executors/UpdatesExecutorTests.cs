/*
 * Runs a one-shot HTTP server on a loopback port to check that telraraUpdatesExecutor leaves no
 * file behind when a download ends early. The private downloadUpdates method is called by
 * reflection on a fresh executor and talks to the server thread over the socket. Join and Stop let
 * the server finish before the temp folder is checked.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using telrara.Executors;
using Xunit;

namespace WelraVo.Tests.Executors
{
    /// <summary>
    /// Загрузка файла обновления (telraraUpdatesExecutor)
    /// </summary>
    public class UpdatesExecutorTests
    {
        [Fact]
        public void DownloadBrokenOffLeavesNoFileToStartAsInstaller()
        {
            // сервер обещает 100000 байт, отдаёт 1000 и обрывает соединение
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var server = new Thread(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    NetworkStream stream = client.GetStream();
                    var reader = new StreamReader(stream);
                    // Header lines are read until the empty one, so the whole request is consumed
                    // before the response is sent.
                    while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                    // Content-Length 100000 against 1000 body bytes leaves the transfer 99000
                    // bytes short.
                    byte[] head = System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 100000\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(new byte[1000], 0, 1000);
                    stream.Flush();
                    Thread.Sleep(200);
                    // Lingering on with a zero timeout makes disposal reset the connection instead
                    // of closing it normally, so the client sees an abort, not a clean end.
                    client.LingerState = new LingerOption(true, 0);
                }
            });
            server.Start();
            string url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/WelraVoBrokenUpdate.exe";
            // The checked path is the temp folder plus the file name from the last URL segment.
            string downloadedFile = Path.GetTempPath() + "WelraVoBrokenUpdate.exe";

            typeof(telraraUpdatesExecutor).GetMethod("downloadUpdates", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(new telraraUpdatesExecutor(), new object[] { url });
            server.Join();
            listener.Stop();

            // по пути, который затем запускается как установщик, не остаётся обрезанного файла
            Assert.False(File.Exists(downloadedFile));
        }
    }
}

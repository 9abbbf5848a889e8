// An example of the graphics library: a toolkit window holding a GLWindow. It sets the scene's background,
// lets the window paint, resizes it, clicks it, saves a picture with Print and ends (status 0 when the
// picture was saved). Usage: GLWindowExample.exe [picture.png]
using System;
using System.IO;
using Melmedex.UI.Graphics;
using Melmedex.UI.Graphics.Window;
using TK = Melmedex.UI.Toolkit;

namespace GLWindowExample
{
    class Configuration : IConfiguration
    {
        public string RootPath() { return AppDomain.CurrentDomain.BaseDirectory; }
        public string ImagePath() { return AppDomain.CurrentDomain.BaseDirectory; }
        public string FontPath() { return AppDomain.CurrentDomain.BaseDirectory; }
        public string TempDirPath() { return Path.GetTempPath(); }
        public string DebugOutControlConfig() { return ""; }
    }

    // Clicks itself, as a user's click would: GLWindow hands it to the engine's event handler first.
    class ExampleView : GLWindow
    {
        public ExampleView() : base(new Configuration()) {}

        public void Click(int x, int y)
        {
            var args = new TK.MouseEventArgs(TK.MouseButton.Left, x, y, x, y, TK.Keys.None);
            OnMouseDown(args);
            OnMouseUp(args);
        }
    }

    static class Program
    {
        static int Main(string[] args)
        {
            string file = args.Length > 0 ? Path.GetFullPath(args[0]) : Path.Combine(Path.GetTempPath(), "GLWindowExample.png");
            TK.Application.Initialize();
            var window = new TK.Window { Text = "GLWindow example", ClientSize = new TK.Drawing.Size(400, 300) };
            var view = new ExampleView();
            view.Scene.SetBackground(Construct.Color(0x3366ccff));
            view.MouseDown += (s, e) => Console.WriteLine("click at " + e.X + "," + e.Y);
            window.Add(view);
            bool saved = false;
            int step = 0;
            // The steps run half a second apart, so the window paints in between.
            var timer = new TK.Timer { Interval = 500 };
            timer.Tick += (s, e) =>
            {
                step++;
                if (step == 1)
                {
                    window.ClientSize = new TK.Drawing.Size(480, 360);
                    Console.WriteLine("view resized to " + view.Size.Width + "x" + view.Size.Height);
                }
                else if (step == 2)
                {
                    timer.Stop();
                    view.Click(200, 150);
                    saved = view.Print(ImageFormat.PNG, file, Construct.Size(640, 480));
                    Console.WriteLine(saved ? "saved " + file + " (640x480)" : "could not save " + file);
                    window.Close();
                    TK.Application.Quit();
                }
            };
            timer.Start();
            window.Show();
            TK.Application.Run();
            return saved ? 0 : 1;
        }
    }
}

// Stand-in for the engine's host program: runs main.Main frame by frame and reads typed commands (tap, key, wait, quit).
using System;
using System.Globalization;
using System.IO;
using System.Text;
using kairo.unity.form;
using kairo.unity.ui;

public static class Player
{
	private static Graphics g_;
	private static main.Main app_;
	private static int frames_;
	private static bool quit_;
	private static string lastException_;

	public static void Main(string[] args)
	{
		Console.OutputEncoding = Encoding.UTF8;
		Console.Write(Start());
		string line;
		while (!IsEnded() && (line = Console.ReadLine()) != null)
		{
			Console.Write(Command(line));
		}
		if (!IsEnded())
		{
			Console.Write(Command("quit"));
		}
	}

	// (re)creates the game and runs its first frame; returns what that frame drew.
	public static string Start()
	{
		quit_ = false;
		frames_ = 0;
		return Capture(() =>
		{
			FormManager.GetInstance().RemoveAllForms();
			Canvas.GetInstance().ClearKeyBuffer();
			g_ = new Graphics();
			app_ = new main.Main();
			RunFrame();
		});
	}

	// one command: `tap X Y`, `key K` (LEFT UP RIGHT DOWN SELECT SOFT1 SOFT2 BACK NUM0..NUM9 or a key mask),
	// `wait N`, `quit`; returns what the last frame drew.
	public static string Command(string line)
	{
		string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0)
		{
			return string.Empty;
		}
		return Capture(() =>
		{
			switch (w[0].ToLowerInvariant())
			{
			case "tap":
				surface.GameView.GetInstance().Tap(int.Parse(w[1], CultureInfo.InvariantCulture), int.Parse(w[2], CultureInfo.InvariantCulture));
				RunFrames(3);
				break;
			case "key":
				Canvas.GetInstance().PressKey(ParseKey(w[1]));
				RunFrames(3);
				break;
			case "wait":
				RunFrames(Math.Max(1, w.Length > 1 ? int.Parse(w[1], CultureInfo.InvariantCulture) : 1));
				break;
			case "quit":
				FormManager.GetInstance().ProcessEvent(new AppEvent(AppEventType.Close));
				quit_ = true;
				Console.WriteLine("quit");
				return;
			default:
				Console.WriteLine("unknown command: " + line.Trim());
				return;
			}
		});
	}

	public static bool IsEnded()
	{
		return quit_ || FormManager.GetInstance().IsEnded();
	}

	public static int ParseKey(string k)
	{
		switch (k.ToUpperInvariant())
		{
		case "LEFT": return FormBase.KEY_LEFT;
		case "UP": return FormBase.KEY_UP;
		case "RIGHT": return FormBase.KEY_RIGHT;
		case "DOWN": return FormBase.KEY_DOWN;
		case "SELECT": case "ENTER": case "OK": return FormBase.KEY_SELECT;
		case "SOFT1": return FormBase.KEY_SOFT1;
		case "SOFT2": case "BACK": return FormBase.KEY_SOFT2;
		case "*": return 1 << 10;
		case "#": return 1 << 11;
		}
		if (k.Length == 4 && k.ToUpperInvariant().StartsWith("NUM") && char.IsDigit(k[3]))
		{
			return 1 << (k[3] - '0');
		}
		if (k.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
		{
			return int.Parse(k.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
		}
		return int.Parse(k, CultureInfo.InvariantCulture);
	}

	private static void RunFrames(int n)
	{
		for (int i = 0; i < n && !FormManager.GetInstance().IsEnded(); i++)
		{
			RunFrame();
		}
	}

	private static void RunFrame()
	{
		// work a game thread started in the last frame ends before this one (the local services answer at once)
		java.lang.JThread.JoinAll(10000);
		FrameRecord.Begin();
		frames_++;
		try
		{
			app_.Frame(g_);
		}
		catch (Exception e)
		{
			// the same failure frame after frame is printed once
			string text = "exception: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace;
			if (text != lastException_)
			{
				Console.WriteLine(text);
			}
			lastException_ = text;
			return;
		}
		lastException_ = null;
	}

	// runs the work with the console captured, then adds what the last frame drew.
	private static string Capture(Action work)
	{
		TextWriter old = Console.Out;
		StringWriter sw = new StringWriter();
		Console.SetOut(sw);
		try
		{
			work();
		}
		finally
		{
			Console.SetOut(old);
		}
		if (!quit_)
		{
			Describe(sw);
		}
		return sw.ToString();
	}

	private static void Describe(StringWriter sw)
	{
		FormManager fm = FormManager.GetInstance();
		if (fm.IsEnded())
		{
			sw.WriteLine("ended");
			return;
		}
		sw.Write("frame " + frames_ + " forms");
		for (int i = 0; i < fm.GetFormsNum(); i++)
		{
			sw.Write(" " + fm.GetForm(i).GetType().Name + ":" + fm.GetForm(i).GetId());
		}
		sw.WriteLine();
		foreach (FrameRecord.Text t in FrameRecord.Strings)
		{
			sw.WriteLine("text " + F(t.x) + " " + F(t.y) + " " + t.text.Replace("\n", "\\n"));
		}
		foreach (FrameRecord.Touch t in FrameRecord.Touches)
		{
			sw.WriteLine("touch " + t.id + " " + F(t.x) + " " + F(t.y) + " " + F(t.w) + " " + F(t.h));
		}
	}

	private static string F(float v)
	{
		return v.ToString("0.#", CultureInfo.InvariantCulture);
	}
}

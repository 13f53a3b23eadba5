/*
 * Starts SavMon.exe from the application's base directory with the -system argument, making up to
 * three attempts and printing progress to the console. It proceeds only when given exactly the
 * single argument SavStartProcess.
 */
using System;
using System.Diagnostics;

namespace StartProcess
{
	internal class StartProcess
	{
		private static void Main(string[] args)
		{
			Console.Title = "星软进程处理";
			if (args.Length != 1)
			{
				Console.WriteLine("请以正确的方式运行星软进程处理。");
				return;
			}
			// Any other single argument prints the same usage message and exits without starting
			// anything.
			if (args[0] != "SavStartProcess")
			{
				Console.WriteLine("请以正确的方式运行星软进程处理。");
				return;
			}
			Console.WriteLine("正在进行第1次尝试，共3次。\n正在加载星软安全防护模块...");
			string savMonPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "\\SavMon.exe";
			string applicationBase = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
			int attempt = 2;
			Process process = new Process();
			ProcessStartInfo startInfo = new ProcessStartInfo(savMonPath, "-system");
			// startInfo is assigned by reference, so setting WorkingDirectory afterwards still
			// applies to every Start call on this reused Process.
			process.StartInfo = startInfo;
			startInfo.WorkingDirectory = applicationBase;
			for (;;)
			{
				try
				{
					process.Start();
					Console.WriteLine("加载成功！");
					break;
				}
				catch
				{
					// Any exception from Start counts as a failed attempt; its details are
					// discarded.
					Console.WriteLine("加载失败！");
				}
				// attempt is the number of the attempt about to be announced, so the loop stops after
				// the third failed Start: after failures it is 2, 3, then 4.
				if (attempt > 3)
				{
					Console.WriteLine("\n无法启动星软安全防护，请您核实系统中是否运行了阻止该模块加载的程序。若问题仍未解决，请您重新安装“星软安全中心”产品。");
					break;
				}
				// Printed only before a retry, asking the user to click Yes in a dialog so the
				// module can load.
				Console.WriteLine("\n********************\n正在试图加载“星软安全中心”产品的安全防护模块，请在对话窗口中点击“是”按钮，以便模块被正常加载。\n********************\n");
				Console.WriteLine("正在进行第" + attempt + "次尝试，共3次。\n正在加载星软安全防护模块...");
				attempt++;
			}
		}
	}
}

/*
 * Sets Windows compatibility layers for three fixed executable paths in the current user's
 * registry, but only when exactly one expected argument is given; a failure during the writes
 * prints a failure message.
 */
using System;

namespace VistaSupporter
{
    class Program
    {
        /// <summary>
        /// Creates the Layers key if absent and stores the layer string under a value named by the
        /// full program path, replacing any earlier value.
        /// </summary>
        private static void WriteLayers(string programPath, string layers)
        {
            using (Microsoft.Win32.RegistryKey software = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE", true))
            using (Microsoft.Win32.RegistryKey layersKey = software.CreateSubKey(@"Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers"))
            {
                layersKey.SetValue(programPath, layers);
            }
        }
        static void Main(string[] args)
        {
            //基本身份验证
            if (args.Length != 1 || args[0] != "SavVistaSupporter")
            {
                Console.WriteLine("请以正确的方式运行星软VISTA系统支持。");
                return;
            }

            //启用支持
            Console.WriteLine("正在启用 Microsoft Windows Vista 系统支持...");
            // Writes made before an exception are kept.
            try
            {
                //写注册表
                WriteLayers(@"C:\Program Files\DorroLor\Sav\Sav.exe", "WIN98 RUNASADMIN");
                WriteLayers(@"C:\Program Files\DorroLor\Sav\SavMon.exe", "WIN98 RUNASADMIN");
                WriteLayers(@"C:\Program Files\DorroLor\Sav\Update.exe", "WIN98 RUNASADMIN");

                Console.WriteLine("启用支持成功！");
            }
            catch
            {
                Console.WriteLine("启用支持失败！");
            }
        }
    }
}

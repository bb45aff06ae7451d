using System;
using System.Reflection;

namespace MoNo.Studio.Applications
{
    public static class ProductInfo
    {
        /// <summary>
        /// The per-user folder for the program's data: under the local application data folder, a
        /// subfolder named after the company and product of the entry assembly (this assembly
        /// when there is none, as under a test runner).
        /// </summary>
        public static string UserDataDirectory
        {
            get
            {
                return Setting.makePath(Environment.SpecialFolder.LocalApplicationData, Assembly.GetEntryAssembly() ?? typeof(ProductInfo).Assembly);
            }
        }
    }
}

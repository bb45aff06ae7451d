/*
 * Checks licenses by late-binding to a separate license assembly, loaded once from MoNo's own
 * directory and named by process bitness. Every public method funnels through Invoke, which finds
 * a static method on MoNo.LicenseManager by name and by the runtime types of the arguments. If
 * that assembly cannot be loaded, license loads do nothing and license checks report false.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;


namespace MoNo
{
	public static class Licensing
	{
		/// <summary>
		/// LicenseManager のメソッドを呼び出す際に使用する
		/// </summary>
		static private object Invoke(string methodName, params object[] args)
		{
			// Null means the license assembly was absent or failed to load; the call then returns
			// null without doing anything.
			var licenseMan = LicenseAssembly.Get();
			if(licenseMan == null)
			{
				return null;
			}

			try
			{
				// Overload lookup uses each argument's runtime type, so the declared type at the
				// call site does not choose the overload.
				var argTypes = Array.ConvertAll(args, obj => obj.GetType());

				var type = licenseMan.GetType("MoNo.LicenseManager");
				var method = type.GetMethod(methodName, argTypes);

				return method.Invoke(null, args);
			}

			catch(TargetInvocationException ex)
			{
				// Exceptions thrown inside LicenseManager reach the caller as their inner
				// exception.
				throw ex.InnerException;
			}

			catch(Exception ex)
			{
				// Any other failure, such as a missing type or method, is written to the console
				// and yields null.
				Console.WriteLine("Exception @ MoNo.Licensing.Invoke(): {0}", ex);
			}

			return null;
		}


		/// <summary>
		/// MoNoを用いるメインアプリでオブジェクト単体のライセンスファイルを(LicenseContextに)読み込むメソッド。
		/// 単体ライセンスファイルの作成はLicense2Code LE版で行うことで.NETアセンブリの形式で作成できる。
		/// </summary>
		public static void LoadAssemblyLicense(object licenseObj)
		{
			Invoke("LoadLicense", new[] { licenseObj });
		}
		
		/// <summary>
		/// MoNoを用いるメインアプリでオブジェクト単体のライセンスファイルを(LicenseContextに)読み込むメソッド。
		/// 単体ライセンスファイルの作成はLicense2Code LE版で行うことで.NETアセンブリの形式で作成できる。
		/// </summary>
		public static void LoadAssemblyLicense(Assembly licenseAssembly)
		{
			// The Assembly[] becomes the params array itself through array covariance, so the
			// assembly is the single argument.
			Invoke("LoadLicense", new[] { licenseAssembly });
		}

		/// <summary>
		/// MoNoを用いるメインアプリでオブジェクト単体のライセンスファイルを(LicenseContextに)読み込むメソッド。
		/// 単体ライセンスファイルの作成はLicense2Code LE版で行うことで.NETアセンブリの形式で作成できる。
		/// </summary>
		public static void LoadAssemblyLicense(Assembly licenseAssembly, string password)
		{
			Invoke("LoadLicense", new object[] { licenseAssembly, password });
		}

		/// <summary>
		/// MoNoを用いるメインアプリでオブジェクト単体のライセンスファイルを(LicenseContextに)読み込むメソッド。
		/// </summary>
		public static void LoadAssemblyLicense(string licenseFileNameHint)
		{
			// アプリは32bitか64bitか？
			var suffix = IntPtr.Size == 4 ? ".32" : ".64";

			// IntPtr.Size is 4 in a 32-bit process; a hint "Foo" becomes "Foo.32.dll" or
			// "Foo.64.dll".
			var path = licenseFileNameHint + suffix + ".dll";
			Invoke("LoadLicense", path);
		}

		/// <summary>
		/// MoNoを用いるメインアプリでオブジェクト単体のライセンスファイルを(LicenseContextに)読み込むメソッド。
		/// </summary>
		public static void LoadAssemblyLicense(string licenseFileNameHint, string password)
		{
			var suffix = IntPtr.Size == 4 ? ".32" : ".64";

			var path = licenseFileNameHint + suffix + ".dll";
			Invoke("LoadLicense", path, password);
		}

		/// <summary>
		/// 指定されたコンポーネントの有効なライセンスファイルが存在するかを調べる。
		/// </summary>
		public static bool IsLicensedAssembly(Assembly component)
		{
			var val = Invoke("ContainsLicense", component);
			// A null result or any non-bool value counts as unlicensed.
			if(!(val is bool))
			{
				return false;
			}

			return (bool)val;
		}

		/// <summary>
		/// 指定されたコンポーネントの有効なライセンスファイルが存在するかをアサートする。
		/// ライセンスファイルが見つからなかったり、ライセンスが失効している場合はアサーションに失敗し例外が発生する。
		/// </summary>
		public static void AssertAssemblyLicense(Assembly component)
		{
			if(!IsLicensedAssembly(component))
			{
				throw new Exception(string.Format("ライセンスがありません [{0}]", component.FullName));
			}
		}

		/// <summary>
		/// このメソッドに制御が移った時に使われているコンポーネントの有効なライセンスファイルが存在するかを調べる。
		/// </summary>
		public static bool IsLicensedAssembly()
		{
			// GetCallingAssembly names the assembly whose code called this method.
			return IsLicensedAssembly(Assembly.GetCallingAssembly());
		}

		/// <summary>
		/// このメソッドに制御が移った時に使われているコンポーネントの有効なライセンスファイルが存在するかをアサートする。
		/// ライセンスファイルが見つからなかったり、ライセンスが失効している場合はアサーションに失敗し例外が発生する。
		/// </summary>
		public static void AssertAssemblyLicense()
		{
			AssertAssemblyLicense(Assembly.GetCallingAssembly());
		}

		static class LicenseAssembly
		{
			static Assembly _licenseAssembly;
			static bool _loaded;

			public static Assembly Get()
			{
				if(!_loaded)
				{
					// Set before the load attempt, so a failed load is not retried and later calls
					// keep returning null.
					_loaded = true;

					// アプリは32bitか64bitか？
					var suffix = IntPtr.Size == 4 ? ".32" : ".64";
					var licenseName = "MoNo.License" + suffix + ".dll";

					// MoNoのあるディレクトリからライセンスパスを作る
					var licensePath = Path.GetFullPath(Path.GetDirectoryName(typeof(Licensing).Module.FullyQualifiedName) + "\\" + licenseName);

					try
					{
						// LoadFrom failures are swallowed, leaving _licenseAssembly null.
						_licenseAssembly = Assembly.LoadFrom(licensePath);
					}

					catch
					{ }
				}

				return _licenseAssembly;
			}
		}
	}
}

using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

using System.Windows.Input;

namespace VELTARIX.WPF.ScreenCropping
{
	/// <summary>
	/// 模拟键盘录入类
	/// </summary>
	public static class SCKeyboard
	{
		#region[Properties]

		//键盘类型
		internal const int KeyboardInput = 1;

		//键盘松开
		internal const int KE_KeyUp = 0x2;

		//扫描码
		internal const int KE_ScanCode = 0x8;


		#endregion

		#region[Externals]

		//取得系统变量
		[DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
		internal static extern int GetSystemMetrics(int nIndex);

		//转换键值为虚拟键值,或 转换扫描码为虚拟键码
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		internal static extern int MapVirtualKey(int nVirtKey, int nMapType);

		//模拟录入
		[DllImport("user32.dll", SetLastError = true)]
		internal static extern int SendInput(int nInputs, ref INPUT mi, int cbSize);

		//西文转换为虚拟键带扫描码
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		internal static extern short VkKeyScan(char ch);

		#endregion

		#region[Fields]

		internal struct INPUT
		{
			internal int type;
			internal INPUTUNION union;
		}

		[StructLayout(LayoutKind.Explicit)]
		internal struct INPUTUNION
		{
			[FieldOffset(0)]
			internal MOUSEINPUT mouseInput;

			[FieldOffset(0)]
			internal KEYBDINPUT keyboardInput;
		}

		internal struct KEYBDINPUT
		{
			internal short vk;
			internal short rk;
			internal int flags;
			internal int count;
			internal IntPtr dwExtraInfo;
		}

		internal struct MOUSEINPUT
		{
			internal int dx;
			internal int dy;
			internal int mouseData;
			internal int dwFlags;
			internal int time;
			internal IntPtr dwExtraInfo;
		}
		#endregion

		#region[方法Methods]

		/// <summary>
		/// 模拟按下键盘指定字符。
		/// </summary>
		/// <param name="key">键盘虚拟键代码。</param>
		public static void Press(Key key)
		{
			HandleKeyboardInput(key, true);
		}

		/// <summary>
		/// 模拟松开键盘指定字符。
		/// </summary>
		/// <param name="key">键盘虚拟键代码。</param>
		public static void Release(Key key)
		{
			HandleKeyboardInput(key, false);
		}
		[PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
		private static void HandleKeyboardInput(Key key, bool ispress)
		{
			PermissionSet ps1 = new PermissionSet(PermissionState.Unrestricted);
			ps1.Demand();
			INPUT i = new INPUT();
			i.type = KeyboardInput;
			i.union.keyboardInput.vk = (short)KeyInterop.VirtualKeyFromKey(key);
			i.union.keyboardInput.rk = (short)MapVirtualKey(i.union.keyboardInput.vk, 0);
			int f = 0;
			if (i.union.keyboardInput.rk > 0)
			{
				f |= KE_ScanCode;
			}
			if (!ispress)
			{
				f |= KE_KeyUp;
			}
			i.union.keyboardInput.flags = f;
			i.union.keyboardInput.count = 0;
			i.union.keyboardInput.dwExtraInfo = IntPtr.Zero;
			if (SendInput(1, ref i, Marshal.SizeOf(i)) == 0)
			{
				throw new Win32Exception(Marshal.GetLastWin32Error());
			}
		}

		#endregion

	}
}

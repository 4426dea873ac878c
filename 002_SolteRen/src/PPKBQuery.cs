using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
namespace SolteRen
{
    /// <summary>
    /// Wraps one native query service; the service ID from KB_Create is passed to every later call
    /// and released by the finalizer.
    /// </summary>
    class PPKBQuery
    {
        /// <summary>
		/// 输入预测序列的最大个数
		/// </summary>
		public const int NO_GRAY_MAX_NUM = 256;

		/// <summary>
		/// 查询返回的结果集的最大个数
		/// </summary>
		public const int RESULT_MAX_NUM = 3096;

		/// <summary>
		/// 一次输入汉拼的拼音的最大音数
		/// </summary>
		public const int INPUT_MAX_PARA = 8;

		/// <summary>
		/// 查询结果成功标志
		/// </summary>
		public const int RTN_SUCCESS = 11;

		/// <summary>
		/// 无数据返回标志
		/// </summary>
		public const int RTN_NO_DATA_BACK = 35;

		/// <summary>
		/// 系统返回内码
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct KBOutputStruct
		{
			/// <summary>
			/// 返回结果集长度
			/// </summary>
			public int nKBStringLength;
			/// <summary>
			/// 可用结果集长度
			/// </summary>
			public int nKBEnableLength;
			/// <summary>
			/// 返回结果集
			/// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = RESULT_MAX_NUM)]
            public string wszKBStringArr;
			/// <summary>
			/// 当前可用的拼音
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = NO_GRAY_MAX_NUM)]
			public string wszKBEnableArr;
		};

		/// <summary>
		/// 系统输入内码
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct KBInputStruct
		{
			/// <summary>
			/// 输入序列的长度（如果提交汉拼则为拼音长度，如果是接着输人则为接着输入的符号的长度）
			/// </summary>
			public int nKBLen;
			/// <summary>
			/// 输入序列（如果提交汉拼则为拼音，如果是接着输人则为接着输入的符号）
			/// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = INPUT_MAX_PARA)]
            public string szKBWord;
		};

		
		/// <summary>
		/// 当前的查询服务ID，全局唯一，通过KB_Create函数获得，用来标志此次程序生命周期内，输入法状态的查询
		/// </summary>
		private UInt32 dwServiceID;

		// 创建一个查询服务，查询服务ID为dwServiceID
		[System.Runtime.InteropServices.DllImport("KBQueryData.dll")]
        static extern int KB_Create(ref UInt32 dwServiceID, int iPattern);

		//复位查询ID
		[System.Runtime.InteropServices.DllImport("KBQueryData.dll")]
        static extern int KB_Reset(UInt32 dwServiceID, ref KBOutputStruct KBOut);

		//输入（注意是Unicode，所以采用CharSet = CharSet.Unicode）
		[System.Runtime.InteropServices.DllImport("KBQueryData.dll", CharSet = CharSet.Unicode)]
        static extern int KB_Input(UInt32 dwServiceID, KBInputStruct KBIn, ref KBOutputStruct KBOut);

		//返回
		[System.Runtime.InteropServices.DllImport("KBQueryData.dll")]
        static extern int KB_Back(UInt32 dwServiceID, ref KBOutputStruct KBOut);

		//销毁此次查询使用到的资源
		[System.Runtime.InteropServices.DllImport("KBQueryData.dll")]
        static extern int KB_Destrory(ref UInt32 dwServiceID);

		//改变查询方式
		[System.Runtime.InteropServices.DllImport("KBQueryData.dll")]
        static extern int KB_ChangePattern(UInt32 dwServiceID, int iPattern);

        private App AppMain = (App)System.Windows.Application.Current;
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="inputMethod">查询模式</param>
		/// <param name="bSuccess">完成状态</param>
		public PPKBQuery(InputMethod inputMethod, ref bool bSuccess)
		{
			// Only a managed exception (such as a missing DLL or entry point) sets bSuccess false;
			// the int returned by KB_Create is ignored.
			try
			{
				// The enum values 1 to 6 are passed to the native library unchanged as the pattern
				// number, so they must not be renumbered.
				KB_Create(ref dwServiceID, (int)inputMethod);
				bSuccess = true;
			}
			catch (Exception emgs)
			{
				bSuccess = false;
                AppMain.m_cDebug.WriteLine(emgs.Message);
			}
		}

		/// <summary>
		/// 查询模式
		/// </summary>
		public enum InputMethod
		{
			/// <summary>
			/// 汉拼
			/// </summary>
			HAN_PIN = 1,
			/// <summary>
			/// 粤拼
			/// </summary>
			YUE_PIN = 2,
			/// <summary>
			/// 音拼
			/// </summary>
			YIN_PIN = 3,
			/// <summary>
			/// 内码
			/// </summary>
			NEI_MA = 4,
			/// <summary>
			/// 笔划
			/// </summary>
			JAN_PAN = 5,
			/// <summary>
			/// 符号
			/// </summary>
			FU_HAO = 6,
		}

		/// <summary>
		/// 系统析构函数
		/// </summary>
		~PPKBQuery()
		{
			// Runs on the finalizer thread, so the release happens whenever the garbage collector
			// collects the object.
			try
			{
				KB_Destrory(ref dwServiceID);
			}
			catch (Exception emgs)
			{
                AppMain.m_cDebug.WriteLine(emgs.Message);
			}
		}

		/// <summary>
		/// 获取可用的拼音
		/// </summary>
		/// <returns>初始可用拼音</returns>
		public string GetInitEnableSymbols()
		{
			// 新建一个系统输出对象
			KBOutputStruct kboutDst = new KBOutputStruct();
			// If the native call throws, kboutDst stays default and the method returns null rather
			// than an empty string.
			try
			{
				// 进行复位查询
				KB_Reset(dwServiceID, ref kboutDst);
			}
			catch (Exception emgs)
			{
                AppMain.m_cDebug.WriteLine(emgs.Message);
			}
			// 返回复位返回的可用拼音
			return kboutDst.wszKBEnableArr;
		}

		/// <summary>
		/// 返回
		/// </summary>
		/// <param name="kbout">返回查询结果</param>
		/// <returns>正确</returns>
		public int KB_Backfn(ref KBOutputStruct kbout)
		{
			// 新建返回状态
            int nKB_SearchAssociateLen = 0;
			// A thrown exception is logged and 0 is returned; callers cannot tell it from a native
			// result of 0.
			try
			{
				// 进行返回查询
                nKB_SearchAssociateLen = KB_Back(dwServiceID, ref kbout);
			}
			catch (Exception emgs)
			{
                AppMain.m_cDebug.WriteLine(emgs.Message);
			}
			// 返回状态
			return nKB_SearchAssociateLen;
		}


		/// <summary>
		/// 输入
		/// </summary>
		/// <param name="InputSymbols">输入查询字符</param>
		/// <param name="kbout">查询结果</param>
		/// <returns>正确</returns>
		public int Input(string InputSymbols, ref KBOutputStruct kbout)
		{
			// 新建一个系统输入内容
			KBInputStruct KB_input_word = new KBInputStruct();
			// 查询字符
			KB_input_word.szKBWord = InputSymbols;
			// 拼音长度
			KB_input_word.nKBLen = Math.Min(InputSymbols.Length, INPUT_MAX_PARA - 1);
            // Input has no try/catch, so a native load failure propagates to the caller; szKBWord
            // is marshalled into an 8-char buffer, so input past 7 chars is cut to fit, and the
            // length above counts what is sent.
            int nKB_SearchAssociateLen = 0;
			// 进行查询查询
            nKB_SearchAssociateLen = KB_Input(dwServiceID, KB_input_word, ref kbout);
			// 返回状态
			return nKB_SearchAssociateLen;
		}
    }
}

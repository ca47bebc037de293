using System;
using System.Reflection;
using System.Globalization;
using System.Text;

namespace Syslog.Config {
	/// <summary>
	/// アセンブリ情報を保持するデータクラス．
	/// </summary>
	public class AssemblyEntry : ICloneable {
		//****************************************************************
		// Member Variable(Instance)
		//****************************************************************

		//================================================================
		// アセンブリを読み込むための情報
		//----------------------------------------------------------------
		/// <summary>アセンブリを読み込むための情報であるAssemblyName構造体</summary>
		private AssemblyName	assemblyInfo = new AssemblyName();
		/// <summary>アセンブリのIDとなる文字列</summary>
		private string			id = String.Empty;
		/// <summary>アセンブリに含める完全な型名</summary>
		private string			type = String.Empty;
		/// <summary>アセンブリへ渡される設定文字列</summary>
		private string			config = String.Empty;

		//================================================================
		// Constructor/Destructor
		//----------------------------------------------------------------
		/// <summary>
		/// 初期化を行う．
		/// </summary>
		public AssemblyEntry(){
		}

		//================================================================
		// Public Method & Property
		//----------------------------------------------------------------

		//================================================================
		// アセンブリの複製/インスタンスの作成(CreateInstance)
		//----------------------------------------------------------------
		/// <summary>
		/// このアセンブリから型情報を含んだAssemblyオブジェクトを作成する．
		/// </summary>
		/// <returns>完全な型名を含んだAssemblyオブジェクト</returns>
		public Assembly GetAssembly(){
			// When a path is given, the file is loaded straight from its full path and the name,
			// token, culture and version are not used to find it. Without a path the loader
			// resolves the assembly from those name fields. A relative path resolves against the
			// current directory.
			if((assemblyInfo.CodeBase != null) && (assemblyInfo.CodeBase != String.Empty))
				return Assembly.LoadFile( System.IO.Path.GetFullPath(assemblyInfo.CodeBase) );
			else
				return Assembly.Load( assemblyInfo );
		}

		/// <summary>
		/// このアセンブリから型情報をインスタンスを作成する．
		/// </summary>
		/// <returns>作成した型のインスタンス</returns>
		public Object CreateInstance(){
			return CreateInstance( GetAssembly() );
		}

		/// <summary>
		/// このアセンブリから型情報を含んだインスタンスを作成する．
		/// </summary>
		/// <param name="arg">コンストラクタへ渡す引数</param>
		/// <returns>作成した型のインスタンス</returns>
		public Object CreateInstance( params Object[] arg){
			return CreateInstance( GetAssembly(), arg );
		}

		/// <summary>
		/// 指定したアセンブリからType型の情報を含んだインスタンスを作成する．
		/// </summary>
		/// <param name="assembly">Type型の情報を含んだアセンブリ</param>
		/// <returns>作成したTypeのインスタンス</returns>
		public Object CreateInstance( Assembly assembly ){
			// The second argument makes the type-name lookup ignore case. Assembly.CreateInstance
			// returns null rather than throwing when no type of that name exists.
			return assembly.CreateInstance( Type, true);
		}

		/// <summary>
		/// 指定したアセンブリからType型の情報を含んだインスタンスを作成する．
		/// </summary>
		/// <param name="assembly">Type型の情報を含んだアセンブリ</param>
		/// <param name="arg">コンストラクタへ渡す引数</param>
		/// <returns>作成したTypeのインスタンス</returns>
		public Object CreateInstance( Assembly assembly, params Object[] arg ){
			// The type name is matched ignoring case, and the constructor is chosen to fit the
			// arguments in arg. Null binder, culture and activation attributes mean the defaults
			// are used.
			return assembly.CreateInstance(	Type,
											true,
											BindingFlags.CreateInstance,
											null,
											arg,
											null,
											null );
		}

		//================================================================
		// 強い名前に関する情報の取得/設定
		//----------------------------------------------------------------
		/// <summary>
		/// このアセンブリの強い名前トークンを返す．
		/// </summary>
		/// <returns>強い名前トークン</returns>
		public byte[] GetPublicKeyToken(){
			return assemblyInfo.GetPublicKeyToken();
		}
		
		/// <summary>
		/// このアセンブリの強い名前トークンを設定する．
		/// </summary>
		/// <param name="token">強い名前トークン</param>
		public void SetPublicKeyToken(byte[] token){
			assemblyInfo.SetPublicKeyToken(token);
		}

		/// <summary>
		/// このアセンブリのカルチャ情報を返す．
		/// </summary>
		/// <returns>カルチャ情報</returns>
		public CultureInfo GetCultureInfo(){
			return assemblyInfo.CultureInfo;
		}

		/// <summary>
		/// このアセンブリのカルチャ情報を設定する．
		/// </summary>
		/// <param name="culture">カルチャ情報</param>
		public void SetCultureInfo( CultureInfo culture ){
			assemblyInfo.CultureInfo = culture;
		}

		//================================================================
		// プロパティのラッパー
		//----------------------------------------------------------------
		/// <summary>
		/// アセンブリを識別するためのID
		/// </summary>
		public String ID {
			get{ return id; }
			// AssemblyEntryCollection.Add(entry) uses ID as the key, so ID may be empty but never
			// null.
			set{
				if(value != null){
					id = value;
				}else{
					throw new ArgumentNullException("ID");
				}
			}
		}
		
		/// <summary>
		/// アセンブリから作成する型(名前空間を含む完全名)
		/// 空文字列に設定した場合ArgumentExceptionが発生する
		/// nullが設定された場合ArgumentNullExceptionが発生する
		/// </summary>
		public String Type {
			get{ return type; }
			set{
				if(value == null)
					throw new ArgumentNullException("Type");
				if(value == String.Empty)
					throw new ArgumentException("Type が空の文字列です");
				type = value;
			}
		}

		/// <summary>
		/// アセンブリの名前．
		/// </summary>
		public String Name {
			get{ return assemblyInfo.Name; }
			set{ assemblyInfo.Name = value; }
		}

		/// <summary>
		/// アセンブリの公開鍵トークン．
		/// </summary>
		public String PublicKeyToken {
			// 設定されていなければ null を返す
			get{ return GetPublicKeyToken() == null ? null : ByteToHex( GetPublicKeyToken() ); }
			set{
				// A null or empty string clears the token instead of storing a zero-length byte
				// array.
				if((value != null) && (value != String.Empty))
					SetPublicKeyToken( HexToByte(value) );
				else
					SetPublicKeyToken( null );
			}
		}

		/// <summary>
		/// アセンブリのカルチャ情報を表す文字列．
		/// </summary>
		public String Culture {
			get{
				// 設定されていなければ null を返す(null を設定した場合と同じ)
				if(GetCultureInfo() == null)
					return null;
				String culture = GetCultureInfo().Name;

				// The invariant culture has an empty Name, and it is shown as "Neutral". The
				// setter maps "neutral" back to it, so the value survives a round trip.
				if(culture == String.Empty)
					return "Neutral";
				else
					return culture;
			}
			set{
				// "neutral" is matched in any case. Any other value must be a valid culture name,
				// or the CultureInfo constructor throws.
				if(value == null)
					SetCultureInfo( null );
				else if(value.ToLower() == "neutral")
					SetCultureInfo( CultureInfo.InvariantCulture );
				else
					SetCultureInfo( new CultureInfo(value, true) );
			}
		}

		/// <summary>
		/// アセンブリのパスを表す文字列．
		/// </summary>
		public String Path {
			get{
				return assemblyInfo.CodeBase;
			}
			set{
				assemblyInfo.CodeBase = value;
			}
		}

		/// <summary>
		/// アセンブリのバージョンを表す文字列．
		/// </summary>
		public String Version {
			get{
				// 設定されていなければ null を返す
				return assemblyInfo.Version == null ? null : assemblyInfo.Version.ToString();
			}
			set{
				assemblyInfo.Version = new Version(value);
			}
		}

		/// <summary>
		/// アセンブリに渡す設定を表す文字列．
		/// </summary>
		public String Config {
			get{
				return config;
			}
			set{
				if(value != null)
					config = value;
				else
					config = String.Empty;
			}
		}
		
		//================================================================
		// オブジェクトの複製
		//----------------------------------------------------------------
		/// <summary>
		/// オブジェクトの複製を作成する
		/// </summary>
		/// <returns>生成したオブジェクト</returns>
		public Object Clone(){
			// MemberwiseClone would leave the copy sharing this AssemblyName, so the name is
			// cloned separately. Setters on the copy then leave the original unchanged. The string
			// fields can be shared because strings are immutable.
			AssemblyEntry inst = (AssemblyEntry)this.MemberwiseClone();
			inst.assemblyInfo = (AssemblyName)this.assemblyInfo.Clone();

			return inst;
		}

		//****************************************************************
		// Private Method
		//****************************************************************

		//================================================================
		// 16進数で表されたバイト列をbyte配列に変換
		//----------------------------------------------------------------
		private byte[] HexToByte(string Token){
			int	index = 0;
			string buff = Token;
			// Each byte takes two hex digits, so "0a1b2c" (6 characters) gives 3 bytes. With an
			// odd length the array size rounds down and the last lone digit is ignored, so 7
			// characters also give 3 bytes. A character that is not a hex digit throws
			// ArgumentException instead of leaving part of the token zero.
			byte[]	Hash = new byte[ buff.Length / 2 ];
			
			try{
				for(int i=0; i<buff.Length-1; i+=2){
					Hash[index] = byte.Parse(""+buff[i]+buff[i+1], NumberStyles.HexNumber);
					index++;
				}
			}catch(FormatException ex){
				throw new ArgumentException("PublicKeyToken が16進数の文字列ではありません", "PublicKeyToken", ex);
			}
			
			return Hash;
		}
		
		//================================================================
		// byte配列を16進数文字列に変換
		//----------------------------------------------------------------
		public string ByteToHex(byte[] token){
			// "x2" writes lowercase with zero padding, two characters per byte. For example, byte
			// 10 becomes "0a" and {10, 255} becomes "0aff".
			StringBuilder buff = new StringBuilder(token.Length * 2);

			foreach( byte b in token )
				buff.Append( b.ToString("x2") );

			return buff.ToString();
		}
	}
}

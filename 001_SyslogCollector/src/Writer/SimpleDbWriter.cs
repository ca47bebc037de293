/*
 * Inserts each syslog message as one row of a database table through OLE DB. The constructor reads
 * the connection string, database, owner, table and collector ID from the setting XML. For each
 * message, WriteSyslog opens a new connection and builds the INSERT through
 * CreateParameterCommand, which checks the three name parts with CheckIdentifier. It then fills
 * the thirteen parameters and executes the command. No connection or command outlives a call, so
 * Open, Flush and Dispose have nothing to do.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Text.RegularExpressions;
using Syslog.Config.SectionHandler;

namespace Syslog.Collector.Writer
{
	/// <summary>
	/// OLE DB 経由でデータベースのテーブルにSyslogメッセージを出力する Syslog コレクタクラスです。
	/// </summary>
	public class SimpleDbWriter : ISyslogWriter, IDisposable
	{
		/// <summary>
		/// 構築します。
		/// </summary>
		/// <param name="setting">設定XML</param>
		public SimpleDbWriter(string setting)
		{
			// A null setting leaves ConfigSetting empty, so every field keeps its default: owner
			// dbo, table SyslogDetails, and an empty database and collector ID.
			if(setting != null)
				ConfigSetting = (IDictionary)CustomValueSectionHandler.Parse( setting );
			
			if (ConfigSetting.Contains(connectionStringKey))
				connectionString = (string)ConfigSetting[connectionStringKey];
			if(ConfigSetting.Contains(databaseKey)){
				database = (string) ConfigSetting[databaseKey];
				// Quotes are doubled and spaces trimmed. A name that still contains a quote is
				// rejected later by CheckIdentifier, whose pattern has no quote character.
				database = database.Replace("'", "''").Trim();
			}
			if(ConfigSetting.Contains(ownerKey)){
				owner = (string) ConfigSetting[ownerKey];
				owner = owner.Replace("'", "''").Trim();
			}
			if(ConfigSetting.Contains(tableKey)){
				table = (string) ConfigSetting[tableKey];
				table = table.Replace("'", "''").Trim();
			}
			// An empty collectorId entry falls back to this machine's host name. With no entry at
			// all, the ID stays empty.
			if( ConfigSetting.Contains( collectorIdKey ) ){
				collectorId = (string) ConfigSetting[ collectorIdKey ];
				collectorId = collectorId.Replace("'", "''").Trim();
				if( collectorId == string.Empty ){
					collectorId = Dns.GetHostName();
				}
			}
		}

		// 設定XMLのキー
		private const string connectionStringKey = "connectionString";
		private const string databaseKey = "database";
		private const string ownerKey = "owner";
		private const string tableKey = "table";
		private const string collectorIdKey = "collectorId";

		/// <summary>
		/// The three name parts are filled in by string.Format. OLE DB binds the thirteen ?
		/// placeholders by position, so this column order must match the order in which
		/// CreateParameterCommand adds the parameters. With an empty database the text begins
		/// INSERT INTO .dbo.SyslogDetails.
		/// </summary>
		private const string insertSql = "INSERT INTO {0}.{1}.{2} (ReceivedTime, CollectorId, LocalInterfaceAddress, LocalInterfacePort, RemoteHostname, RemoteAddress, RemotePort, Facility, Severity, ReceivedTimestamp, Hostname, Tag, Content) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)";

		// SQL文に埋め込むことのできる識別子の書式
		private static readonly Regex IdentifierPattern = new Regex(@"^[\w\[\]\$#@ ]*$");

		/// <summary>
		/// 接続文字列と出力先を示します。
		/// </summary>
		private string connectionString = string.Empty;
		private string database = string.Empty;
		private string owner = "dbo";
		private string table = "SyslogDetails";
		private string collectorId = string.Empty;


		/// <summary>
		/// Config要素を連想配列にしたIDictionary形式のオブジェクトを示します。
		/// </summary>
		private IDictionary ConfigSetting = new Hashtable();

		/// <summary>
		/// アプリがメッセージの送信を開始するまえに準備すべき処理を実行します。
		/// </summary>
		public void Open()
		{
		}

		/// <summary>
		/// 保存先リソースに対して保存中の情報を保存するようにバッファしてあった内容を
		/// フラッシュするようもとめます。
		/// </summary>
		/// <remarks>適時実装してください。実装しない場合は何もしません。</remarks>
		public void Flush()
		{
		}
	
		/// <summary>
		/// アプリがメッセージの受信を終了したときに処理全体の後始末を実行します。
		/// </summary>
		public void Close()
		{
			Dispose();
		}

		/// <summary>
		/// Syslog メッセージを指定されたオブジェクトに書き込みます。
		/// </summary>
		/// <param name="message">メッセージを格納する</param>
		public void WriteSyslog(SyslogInfo message)
		{
			using (OleDbConnection conn = new OleDbConnection())
			{
				using (OleDbCommand insertCmd = CreateParameterCommand(conn))
				{
					SyslogMessage msg = message.Message;
					// An OleDbException goes to debug output and is thrown again. It and anything
					// else, such as a name rejected by CheckIdentifier, reach Collect, which traces
					// it.
					try
					{
						// The connection string is set on the connection the command was built on.
						// The using blocks close both the connection and the command even when the
						// open, prepare or insert throws.
						conn.ConnectionString = connectionString;
						conn.Open();
						insertCmd.Prepare();

						OleDbParameterCollection parameters = insertCmd.Parameters;

						// The name only picks the parameter object; its position in the collection
						// decides which ? it fills.
						parameters["ReceivedTime"].Value = message.ReceivedDateTime;
						parameters["CollectorId"].Value = collectorId;
						parameters["LocalInterfaceAddress"].Value = message.LocalEndPoint.Address.ToString();
						parameters["LocalInterfacePort"].Value = message.LocalEndPoint.Port;
						// A reverse DNS lookup runs for every message before the insert and can
						// block on slow resolvers. An address that cannot be resolved is stored as
						// its text.
						try
						{
							parameters["RemoteHostname"].Value = Dns.GetHostByAddress(message.RemoteEndPoint.Address).HostName;
						}
						catch(System.Net.Sockets.SocketException)
						{
							parameters["RemoteHostname"].Value = message.RemoteEndPoint.Address.ToString();
						}
						parameters["RemoteAddress"].Value = message.RemoteEndPoint.Address.ToString();
						parameters["RemotePort"].Value = message.RemoteEndPoint.Port;
						parameters["Facility"].Value = msg.Facility;
						parameters["Severity"].Value =msg.Severity;
						parameters["ReceivedTimestamp"].Value = msg.TimeStamp;
						parameters["Hostname"].Value = msg.Hostname;
						parameters["Tag"].Value = msg.TAG;
						parameters["Content"].Value = msg.CONTENT;

						insertCmd.ExecuteNonQuery();
					}
					catch(OleDbException ex)
					{
						Debug.WriteLine(ex);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// コレクタの名称を取得します。
		/// </summary>
		public string Name
		{
			get{ return "Syslog Simple OleDb Database Writer"; }
		}


		/// <summary>
		/// このインスタンスが使用しているすべてのリソースを解放します。
		/// </summary>
		public void Dispose()
		{
		}

		// 空のパラメータ付きコマンドオブジェクトを作成する
		private OleDbCommand CreateParameterCommand(OleDbConnection conn)
		{
			OleDbCommand insertCmd = conn.CreateCommand();
			insertCmd.CommandType = CommandType.Text;
			// Identifiers are checked each time a command is built. A bad database, owner or table
			// name in the setting therefore makes every WriteSyslog throw ArgumentException, while
			// the constructor succeeds.
			insertCmd.CommandText = string.Format(insertSql, CheckIdentifier(database), CheckIdentifier(owner), CheckIdentifier(table));

			OleDbParameterCollection parameters = insertCmd.Parameters;

			parameters.Add("ReceivedTime", OleDbType.Date);
			parameters.Add("CollectorId", OleDbType.VarWChar, 256);
			parameters.Add("LocalInterfaceAddress", OleDbType.VarWChar, 40);
			parameters.Add("LocalInterfacePort", OleDbType.Integer);
			parameters.Add("RemoteHostname", OleDbType.VarWChar, 256);
			parameters.Add("RemoteAddress", OleDbType.VarWChar, 40);
			parameters.Add("RemotePort", OleDbType.Integer);
			parameters.Add("Facility", OleDbType.Integer);
			parameters.Add("Severity", OleDbType.Integer);
			parameters.Add("ReceivedTimestamp", OleDbType.Date);
			parameters.Add("Hostname", OleDbType.VarWChar, 64);
			parameters.Add("Tag", OleDbType.VarWChar, 32);
			parameters.Add("Content", OleDbType.VarWChar, 1024);

			return insertCmd;
		}

		// SQL文に埋め込む識別子が安全な文字だけで構成されているか調べる
		private static string CheckIdentifier(string name)
		{
			// A null name passes unchanged, and so does an empty one, because the pattern also
			// matches the empty string. For example "[Sys Log]" passes, while "a.b" or "x;y"
			// throws.
			if( name != null && !IdentifierPattern.IsMatch(name) )
				throw new ArgumentException(string.Format("Invalid identifier: {0}", name));
			return name;
		}
	}
}

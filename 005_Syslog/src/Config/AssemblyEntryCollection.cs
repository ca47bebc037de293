//****************************************************************
// Collectionクラスの実装
//****************************************************************
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Runtime.Serialization;

namespace Syslog.Config {
	/// <summary>
	/// AssemblyEntry型のコレクション
	/// </summary>
	public class AssemblyEntryCollection : NameObjectCollectionBase, ICloneable, ICollection, IEnumerable {
		//================================================================
		// Constructors
		//----------------------------------------------------------------
		/// <summary>初期化を行う．</summary>
		public AssemblyEntryCollection() : base(8){
		}
		/// <summary>初期化を行う．</summary>
		public AssemblyEntryCollection( int capacity ) : base( capacity ){
		}
		/// <summary>初期化を行う．</summary>
		public AssemblyEntryCollection( IHashCodeProvider hashProvider, IComparer comparer ) : base( hashProvider, comparer ){
		}
		/// <summary>初期化を行う．</summary>
		public AssemblyEntryCollection( SerializationInfo info, StreamingContext context ) : base( info, context ){
		}
		/// <summary>初期化を行う．</summary>
		public AssemblyEntryCollection( int capacity, IHashCodeProvider hashProvider, IComparer comparer ) : base( capacity, hashProvider, comparer ){
		}
		
		//================================================================
		// Property
		//----------------------------------------------------------------
		/// <summary>指定されたインデックスの情報を返す．</summary>
		public AssemblyEntry this[ int index ]{
			// Entries keep their insertion order. An index outside 0..Count-1 throws.
			get { return (AssemblyEntry)BaseGet(index); }
		}
		/// <summary>指定された名前の情報を返す．</summary>
		public AssemblyEntry this[ string name ]{
			// Returns null for an unknown name. If several entries share a key, the first one is
			// returned. With the constructors that take no provider, keys are compared without
			// regard to case.
			get { return (AssemblyEntry)BaseGet(name); }
			// Replaces the value of the first entry with this key, or adds a new entry if the key
			// is absent. Null is refused, so a stored null can never be confused with a missing
			// key.
			set{
				if(value != null)
					BaseSet( name, value );
				else
					throw new ArgumentNullException("Item");
			}
		}
		/// <summary>このコレクション内にあるすべてのキーのString型配列を返す．</summary>
		public String[] AllKeys{
			get { return BaseGetAllKeys(); }
		}
		/// <summary>このコレクション内にあるすべての値のAssemblyEntry型配列を返す．</summary>
		public AssemblyEntry[] AllValues{
			get{ return (AssemblyEntry[])BaseGetAllValues( typeof(AssemblyEntry) ); }
		}
		/// <summary>このコレクション内にあるいずれかのキーが空以外のキーであるかどうか</summary>
		public bool HasKeys{
			get { return BaseHasKeys(); }
		}

		//================================================================
		// Collection Method
		//----------------------------------------------------------------
		/// <summary>エントリを追加する．エントリのIDをキーにする．</summary>
		/// <param name="entry">エントリ</param>
		public void Add( AssemblyEntry entry ){
			Add( entry.ID, entry);
		}

		/// <summary>エントリを追加する．</summary>
		/// <param name="key">キー</param>
		/// <param name="entry">エントリ</param>
		public void Add( String key, AssemblyEntry entry ){
			if(key == null)
				throw new ArgumentNullException("key");
			if(entry == null)
				throw new ArgumentNullException("entry");

			// BaseAdd does not reject duplicate keys. A second entry with the same ID is stored
			// too, but name lookups only ever reach the first.
			BaseAdd(key, entry);
		}

		/// <summary>指定されたキーのエントリがあれば削除する．</summary>
		/// <param name="key">名前(キー)</param>
		public void Remove( String key ){
			BaseRemove(key);
		}
		/// <summary>指定されたインデックスのエントリを削除する．</summary>
		/// <param name="index">インデックス</param>
		public void RemoveAt( int index ){
			BaseRemoveAt(index);
		}
		/// <summary>すべてのエントリを削除する．</summary>
		public void Clear(){
			BaseClear();
		}
		
		/// <summary>指定されたインデックスのエントリのキーを返す．</summary>
		/// <param name="index">インデックス</param>
		/// <returns>エントリのキー</returns>
		public String GetKey( int index ){
			return BaseGetKey(index);
		}
		
		/// <summary>このコレクション全体の複製を作成する．</summary>
		/// <returns>複製したAssemblyEntryCollection</returns>
		public Object Clone(){
			// The copy is sized to Count so it never has to grow. Entries are added back through
			// Add(entry), which keys each one by its own ID. An entry stored under some other key
			// therefore ends up under its ID in the copy.
			AssemblyEntryCollection clone = new AssemblyEntryCollection( this.Count );

			// This lock shuts out only callers that also lock SyncRoot, which is this same object.
			lock(this){
				// キーではなく位置で辿るので、同じIDのエントリもすべて複製される
				foreach(AssemblyEntry entry in this)
					clone.Add( (AssemblyEntry)entry.Clone() );
			}

			return clone;
		}
		
		/// <summary>このコレクションを反復処理できる列挙子を返す．</summary>
		/// <returns>このコレクションを反復処理できる列挙子</returns>
		public IEnumerator GetEnumerator(){
			// The enumerator walks a snapshot array, so adding or removing entries during
			// enumeration does not break it.
			return this.AllValues.GetEnumerator();
		}
		
		//================================================================
		// ICollection Method
		//----------------------------------------------------------------
		/// <summary>同期しているかどうか．</summary>
		public bool IsSynchronized {
			// No member except Clone locks by itself. Callers that share an instance across
			// threads must lock SyncRoot.
			get	{ return false; }
		}

		public void CopyTo(Array array, int index) {
			this.CopyTo(array, (long)index);
		}

		/// <summary>コレクションを指定した配列にコピーする．</summary>
		/// <param name="array">1 次元配列であって、コピーされた</param>
		/// <param name="index">Array のコピーの開始位置となる、0 から始まるインデックス</param>
		public void CopyTo(Array array, long index){
			// The array receives deep copies in index order, not the stored entries. Changes made
			// to them do not reach this collection.
			AssemblyEntryCollection clone = (AssemblyEntryCollection)this.Clone();
			clone.AllValues.CopyTo( array, index );
		}
		
		/// <summary>同期用オブジェクト</summary>
		public object SyncRoot {
			get { return this; }
		}
	}
}

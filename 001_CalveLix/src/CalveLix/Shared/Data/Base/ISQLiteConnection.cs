/*
 * Declares the enums a SQLite connection layer uses: the change kind reported for table
 * notifications, table-creation options and open-mode options. CreateFlags and SQLiteOpenFlags are
 * [Flags] enums, so options combine with bitwise OR and are tested with bitwise AND or HasFlag.
 */
using System;
using System.Runtime.CompilerServices;

namespace CalveLix.Shared.Data.Base
{
    /// <summary>
    /// For NotifyTableChanged events
    /// </summary>
    public enum NotifyTableChangedAction
    {
        Insert,
        Update,
        Delete
    }

    /// <summary>
    /// AllImplicit is exactly ImplicitPK | ImplicitIndex (0x001 | 0x002 = 0x003), so
    /// HasFlag(ImplicitPK) is true for it. The full-text values sit at 0x100 and 0x200, clear of
    /// the low bits.
    /// </summary>
    [Flags]
    public enum CreateFlags
    {
        /// <summary>
        /// Use the default creation options
        /// </summary>
        None = 0x000,
        /// <summary>
        /// Create a primary key index for a property called 'Id' (case-insensitive).
        /// This avoids the need for the [PrimaryKey] attribute.
        /// </summary>
        ImplicitPK = 0x001,
        /// <summary>
        /// Create indices for properties ending in 'Id' (case-insensitive).
        /// This avoids the need for the [Indexed] attribute.
        /// </summary>
        ImplicitIndex = 0x002,
        /// <summary>
        /// Create a primary key for a property called 'Id' and
        /// create an indices for properties ending in 'Id' (case-insensitive).
        /// </summary>
        AllImplicit = 0x003,
        /// <summary>
        /// Force the primary key property to be auto incrementing.
        /// This avoids the need for the [AutoIncrement] attribute.
        /// The primary key property on the class should have type int or long.
        /// This flag has no effect when passed to Table(); use Table(ignoreAutoIncValue: true).
        /// </summary>
        AutoIncPK = 0x004,
        /// <summary>
        /// Create virtual table using FTS3
        /// </summary>
        FullTextSearch3 = 0x100,
        /// <summary>
        /// Create virtual table using FTS4
        /// </summary>
        FullTextSearch4 = 0x200
    }

    [Flags]
    public enum SQLiteOpenFlags
    {
        ReadOnly = 0x00000001,  /* Ok for sqlite3_open_v2() */
        ReadWrite = 0x00000002,  /* Ok for sqlite3_open_v2() */
        Create = 0x00000004,  /* Ok for sqlite3_open_v2() */
        NoMutex = 0x00008000,  /* Ok for sqlite3_open_v2() */
        FullMutex = 0x00010000,  /* Ok for sqlite3_open_v2() */
        SharedCache = 0x00020000,  /* Ok for sqlite3_open_v2() */
        PrivateCache = 0x00040000,  /* Ok for sqlite3_open_v2() */
        ProtectionComplete = 0x00100000,  /* VFS only */
        ProtectionCompleteUnlessOpen = 0x00200000,  /* VFS only */
        /// <summary>
        /// This value equals ProtectionComplete | ProtectionCompleteUnlessOpen (0x00100000 |
        /// 0x00200000 = 0x00300000), so HasFlag(ProtectionComplete) is also true for it. The three
        /// protection settings can only be told apart by comparing the masked protection bits for
        /// equality.
        /// </summary>
        ProtectionCompleteUntilFirstUserAuthentication = 0x00300000,  /* VFS only */
        ProtectionNone = 0x00400000  /* VFS only */
    }
}

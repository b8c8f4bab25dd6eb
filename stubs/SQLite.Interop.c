/*
 * Stand-in for SQLite.Interop, the native part of System.Data.SQLite 1.0.111. Its package ships that
 * library only for Windows (and for Linux x64 only in a folder a net48 build does not use; none for
 * Arm), so this small replacement is built with gcc against Debian's libsqlite3 into
 * libSQLite.Interop.so beside System.Data.SQLite.dll, where Mono finds it. It exports the *_interop
 * and interop_* functions that System.Data.SQLite calls, each handing on to libsqlite3; the plain
 * sqlite3_* imports resolve through libsqlite3 itself, which this library links.
 */
#include <sqlite3.h>
#include <string.h>

/* The EF6 provider's INSERT asks last_rows_affected() whether its row was written. */
static void last_rows_affected(sqlite3_context *context, int argc, sqlite3_value **argv)
{
    sqlite3_result_int(context, sqlite3_changes(sqlite3_context_db_handle(context)));
}

int sqlite3_open_interop(const char *filename, const char *vfsName, int flags, int extFuncs, sqlite3 **db)
{
    int rc = sqlite3_open_v2(filename, db, flags, (vfsName && *vfsName) ? vfsName : NULL);
    if (rc == SQLITE_OK)
        rc = sqlite3_create_function(*db, "last_rows_affected", 0, SQLITE_UTF8, NULL, last_rows_affected, NULL, NULL);
    return rc;
}

int sqlite3_close_interop(sqlite3 *db) { return sqlite3_close_v2(db); }

int sqlite3_prepare_interop(sqlite3 *db, const char *sql, int nbytes, sqlite3_stmt **stmt, const char **tail, int *tailLength)
{
    *tail = NULL;
    int rc = sqlite3_prepare_v2(db, sql, nbytes, stmt, tail);
    *tailLength = *tail ? (int)strlen(*tail) : 0;
    return rc;
}

int sqlite3_finalize_interop(sqlite3_stmt *stmt) { return sqlite3_finalize(stmt); }

int sqlite3_reset_interop(sqlite3_stmt *stmt) { return sqlite3_reset(stmt); }

int sqlite3_changes_interop(sqlite3 *db) { return sqlite3_changes(db); }

/* Functions that return a string hand back its pointer and its length in bytes. */
static const char *with_length(const char *text, int *length)
{
    *length = text ? (int)strlen(text) : 0;
    return text;
}

const char *sqlite3_errmsg_interop(sqlite3 *db, int *length) { return with_length(sqlite3_errmsg(db), length); }

#define STATEMENT_NAME_INTEROP(name) \
    const char *name##_interop(sqlite3_stmt *stmt, int index, int *length) { return with_length(name(stmt, index), length); }

STATEMENT_NAME_INTEROP(sqlite3_column_name)
STATEMENT_NAME_INTEROP(sqlite3_column_decltype)
STATEMENT_NAME_INTEROP(sqlite3_bind_parameter_name)

const unsigned char *sqlite3_column_text_interop(sqlite3_stmt *stmt, int index, int *length)
{
    const unsigned char *text = sqlite3_column_text(stmt, index);
    *length = sqlite3_column_bytes(stmt, index);
    return text;
}

const unsigned char *sqlite3_value_text_interop(sqlite3_value *value, int *length)
{
    const unsigned char *text = sqlite3_value_text(value);
    *length = sqlite3_value_bytes(value);
    return text;
}

const char *interop_libversion(void) { return sqlite3_libversion(); }

const char *interop_sourceid(void) { return sqlite3_sourceid(); }

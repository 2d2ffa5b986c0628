using System;
using System.Collections.Generic;

namespace CalveLix.Data
{
    using System.Linq;

    using Shared;
    using Shared.Data.Base;

    /// <summary>
    /// A framework for all DB methods used run queries against.
    ///
    /// This class will act as our wrapper around one of the ORM data packages
    /// (Entity Framework, Dapper, etc...) for execution of queries.  Wrapping
    /// these methods allows us to have a single place to handle replacing the
    /// ORM we use.
    /// </summary>
    public static class DataService
    {
        /// <summary>
        /// Execute a database insert statement into the database based on object type
        /// </summary>
        /// <typeparam name="T">Generic type as object to insert</typeparam>
        /// <param name="insertObj">Object with data to insert into database table</param>
        /// <returns>The number of rows inserted</returns>
        public static int ExecuteInsert<T>(T insertObj)
        {
            int insertResult = -1;

            if (insertObj == null)
            {
                throw new ArgumentException("Insert object parameter must be set");
            }

            using (var connection = new SQLiteConnection(AppSettings.DbPath, true))
            {
                insertResult = connection.Insert(insertObj);
                connection.Commit();
            }

            return insertResult;
        }
        public static int ExecuteInsertOrReplace<T>(T insertObj)
        {
            int insertResult = -1;

            if (insertObj == null)
            {
                throw new ArgumentException("Insert object parameter must be set");
            }

            using (var connection = new SQLiteConnection(AppSettings.DbPath, true))
            {
                insertResult = connection.InsertOrReplace(insertObj);
                connection.Commit();
            }

            return insertResult;
        }

        /// <summary>
        /// Execute a database update statement against the database based on object type
        /// </summary>
        /// <typeparam name="T">Generic type as object to update</typeparam>
        /// <param name="updateObj">Object with data to update in database table</param>
        public static void ExecuteUpdate<T>(T updateObj)
        {
            if (updateObj == null)
            {
                throw new ArgumentException("Update object parameter must be set");
            }

            using (var connection = new SQLiteConnection(AppSettings.DbPath, true))
            {
                connection.Update(updateObj);
                connection.Commit();
            }
        }

        /// <summary>
        /// Execute a database delete statement by object
        /// </summary>
        /// <typeparam name="T">Generic type as object to delete</typeparam>
        /// <param name="deleteObj">Object with data to delete in database table</param>
        public static void ExecuteDelete<T>(T deleteObj)
        {
            if (deleteObj == null)
            {
                throw new ArgumentException("Delete object parameter must be set");
            }

            using (var connection = new SQLiteConnection(AppSettings.DbPath, true))
            {
                connection.Delete(deleteObj);
                connection.Commit();
            }
        }

        /// <summary>
        /// Execute a database delete statement using an object ID
        /// </summary>
        /// <typeparam name="T">Generic type as object to delete</typeparam>
        /// <param name="deleteObj">Object with data to delete in database table</param>
        public static void ExecuteDelete<T>(int deleteObj)
        {
            if (deleteObj < 0)
            {
                throw new ArgumentException("Delete object parameter must be set");
            }

            using (var connection = new SQLiteConnection(AppSettings.DbPath, true))
            {
                connection.Delete<T>(deleteObj);
                connection.Commit();
            }
        }

        /// <summary>
        /// Execute a database query against the database returning back a set of results
        /// </summary>
        /// <typeparam name="T">Type of object the results should be returned as</typeparam>
        /// <param name="query">Query to against the database to run</param>
        /// <returns>Collection of query results mapped to object type</returns>
        public static List<T> ExecuteQuery<T>(string query)
        {
            List<T> result;

            if (string.IsNullOrEmpty(query))
            {
                throw new ArgumentException("Query parameter must be set");
            }

            using (var connection = new SQLiteConnection(AppSettings.DbPath, true))
            {
                var command = new SQLiteCommand(connection) { CommandText = query };
                result = typeof(T).IsPrimitive ? command.ExecuteQueryScalars<T>().ToList() : command.ExecuteQuery<T>();

                if (result == null || result.Any() == false)
                {
                    return null;
                }
            }

            return result;
        }

        /// <summary>
        /// Executes a SQL scalar query against the database
        /// </summary>
        /// <typeparam name="T">Result type for SQL scalar query</typeparam>
        /// <param name="query">SQL scalar to run against database</param>
        /// <returns>Result of scalar query against database</returns>
        public static T ExecuteScalar<T>(string query)
        {
            if (string.IsNullOrEmpty(query))
            {
                throw new ArgumentException("Query parameter must be set");
            }

            using (var connection = new SQLiteConnection(AppSettings.DbPath, true))
            {
                var command = new SQLiteCommand(connection) { CommandText = query };
                var scalarReturn = command.ExecuteScalar<T>();

                if (scalarReturn == null)
                {
                    return default;
                }

                return scalarReturn;
            }
        }

        /// <summary>
        /// Executes a non-query against the database
        /// </summary>
        /// <param name="query">Non-query to run</param>
        public static void ExecuteNonQuery(string query)
        {
            if (string.IsNullOrEmpty(query))
            {
                throw new ArgumentException("Query parameter must be set");
            }

            using (var connection = new SQLiteConnection(AppSettings.DbPath, true))
            {
                _ = new SQLiteCommand(connection) { CommandText = query }.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Execute a database read by primary key
        /// </summary>
        /// <typeparam name="T">Generic type as object to use for return type</typeparam>
        /// <param name="ID">ID to search for by primary key</param>
        /// <returns>Object with data based on primary key</returns>
        public static T ReadByPrimaryId<T>(int ID) where T : new()
        {
            using (var connection = new SQLiteConnection(AppSettings.DbPath, true))
            {
                return connection.Get<T>(ID);
            }
        }

    }
}

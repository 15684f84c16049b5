/*
 * Creates each database type with its parameterless constructor on first request and caches it in
 * a static table keyed by type, so later requests return that same object.
 */
using System;
using System.Collections.Generic;

namespace DALTETEC.Core
{
    /// <summary>Gives the one instance of each database.</summary>
    public static class DatabaseHandler
    {
        static readonly Dictionary<Type, object> databases = new Dictionary<Type, object>();

        public static T GetDatabaseOfType<T>() where T : new()
        {
            object database;
            if (!databases.TryGetValue(typeof(T), out database))
            {
                database = new T();
                databases[typeof(T)] = database;
            }
            return (T)database;
        }
    }
}

/*
 * Result wrappers for a single value or a sequence. Each constructor sets either the result or the
 * error and leaves the other at its default, so callers check Error before reading the result.
 */
using System;
using System.Collections.Generic;

namespace SymeFen.Core
{
    public class EntityResultArgs<T>
    {
        public EntityResultArgs(T result)
        {
            Result = result;
        }

        public EntityResultArgs(Exception error)
        {
            Error = error;
        }

        public T Result { get; }

        public Exception Error { get; }
    }

    public class EntityResultsArgs<T>
    {
        public EntityResultsArgs(IEnumerable<T> results)
        {
            Results = results;
        }

        public EntityResultsArgs(Exception error)
        {
            Error = error;
        }

        public IEnumerable<T> Results { get; }

        public Exception Error { get; }
    }
}

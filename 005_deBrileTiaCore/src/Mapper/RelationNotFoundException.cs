/*
 * Exception for two types with no relation in either direction; GetRelation throws it when
 * TryGetRelation fails, and the message names both full type names.
 */
using System;

namespace de.BrileTia.Core.Mapper
{
    public class RelationNotFoundException : LSException
    {
        public RelationNotFoundException(Type left, Type right)
        {
            Left = left;
            Right = right;
        }

        public Type Left { get; }

        public Type Right { get; }

        protected override string GetMessage()
        {
            return "Relation from " + Left.FullName + " to " + Right.FullName + " was not found!";
        }
    }
}

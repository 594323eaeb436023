/*
 * Identifies a stored view state by a folder Guid and a view Guid, equal only when both match.
 */
using System;

namespace CalleFen.Platform.Cards
{
    internal struct ViewStateKey : IEquatable<ViewStateKey>
    {
        private Guid folderId;
        private Guid viewId;

        public ViewStateKey( Guid folderId, Guid viewId )
        {
            this.folderId = folderId;
            this.viewId = viewId;
        }

        public override string ToString()
        {
            return folderId.ToString() + viewId.ToString();
        }

        /// <summary>
        /// Hashing the concatenated Guid strings gives equal keys equal hash codes.
        /// </summary>
        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        public bool Equals( ViewStateKey other )
        {
            return ( other.folderId == this.folderId ) && ( other.viewId == this.viewId );
        }
    }
}

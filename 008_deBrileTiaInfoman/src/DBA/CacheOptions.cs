/*
 * Holds the cache settings for a database, and each setter throws InvalidOperationException once
 * IsLocked is set. IsLocked can only become true through Lock or GetEmptyLocked, and both build a
 * new instance. Callers fill an unlocked instance and then take a locked copy, so the settings
 * cannot change while they are in use.
 */
using System;

namespace de.BrileTia.Infoman.DBA {
    public class CacheOptions {
        public bool IsEnabled {
            get { return _IsEnabled; }
            set { CheckLocked(); _IsEnabled = value; }
        }
        public bool IsLocked { get; private set; }
        public TimeSpan? MaxAge {
            get { return _MaxAge; }
            set { CheckLocked(); _MaxAge = value; }
        }
        public int? MemoryLimitByte {
            get { return _MemoryLimitByte; }
            set {
                CheckLocked();
                // Null, zero and negative limits are all stored as null, which means no memory
                // limit; setting 0 or -5 both read back as null.
                if (value == null || value <= 0) {
                    _MemoryLimitByte = null; return;
                }
                _MemoryLimitByte = value;
            }
        }
        public bool RemoveInvalidItemsIfFull {
            get { return _RemoveInvalidItemsIfFull; }
            set { CheckLocked(); _RemoveInvalidItemsIfFull = value; }
        }
        public bool SetCacheCapacityAtInit {
            get { return _SetCacheCapacityAtInit; }
            set { CheckLocked(); _SetCacheCapacityAtInit = value; }
        }
        /// <summary>
        /// Copies every field into a new instance and locks only that copy; this instance stays
        /// editable.
        /// </summary>
        public CacheOptions Lock() {
            return new CacheOptions {
                _IsEnabled = _IsEnabled,
                _MemoryLimitByte = _MemoryLimitByte,
                _MaxAge = _MaxAge,
                _RemoveInvalidItemsIfFull = _RemoveInvalidItemsIfFull,
                _SetCacheCapacityAtInit = _SetCacheCapacityAtInit,
                IsLocked = true
            };
        }
        /// <summary>
        /// Every flag is false and every limit is null, so caching is disabled.
        /// </summary>
        internal static CacheOptions GetEmptyLocked() {
            return new CacheOptions {
                IsLocked = true
            };
        }

        private void CheckLocked() { if (IsLocked) throw new InvalidOperationException("Element is Locked"); }
        private bool _IsEnabled;
        private TimeSpan? _MaxAge;
        private int? _MemoryLimitByte;
        private bool _RemoveInvalidItemsIfFull;
        private bool _SetCacheCapacityAtInit;
    }
}

/*
 * Implements a page-based storage engine as static methods over raw native memory. Exported
 * Storage* entry points check the handle and forward to internal TStorage* routines. The helpers
 * here cover object reference counts and caches, transactions, page byte-order conversion,
 * consistency checks, wildcard and LIKE matching, expression nodes, run-length packing, and
 * deflate and Adler-32 support. Records are read at fixed byte offsets with 4-byte pointer slots.
 * Shared records are guarded by .NET Mutex objects whose GCHandle values are kept as ints in those
 * records, and TStorageAddObjectToCache releases an object's lock, so callers must hold it first.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;

internal partial class Module1
{
    /// <summary>
    /// Native imports: C runtime routines use Cdecl and kernel32 routines StdCall, and every size
    /// argument is a 32-bit uint, matching the 4-byte pointer slots used by the list and record
    /// code below.
    /// </summary>
    [DllImport("kernel32.dll", EntryPoint = "Sleep", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void Sleep(uint p0);

    [DllImport("kernel32.dll", EntryPoint = "LocalFree", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* LocalFree(void* p0);

    [DllImport("kernel32.dll", EntryPoint = "FormatMessageW", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint FormatMessageW(uint p0, void* p1, uint p2, uint p3, char* p4, uint p5,
        sbyte** p6);

    [DllImport("msvcrt.dll", EntryPoint = "malloc", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* malloc(uint p0);

    [DllImport("msvcrt.dll", EntryPoint = "free", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void free(void* p0);

    [DllImport("msvcrt.dll", EntryPoint = "realloc", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* realloc(void* p0, uint p1);

    [DllImport("kernel32.dll", EntryPoint = "MultiByteToWideChar", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int MultiByteToWideChar(uint p0, uint p1, sbyte* p2, int p3, char* p4, int p5);

    [DllImport("msvcrt.dll", EntryPoint = "wcsncpy", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe char* wcsncpy(char* p0, char* p1, uint p2);

    /// <summary>
    /// The interlocked pair keeps the reference counts at offset 40 of storage objects and offset
    /// 36 of data clusters; the decrement returns the new count, which TDataClusterUnUse tests for
    /// zero.
    /// </summary>
    [DllImport("kernel32.dll", EntryPoint = "InterlockedDecrement", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int InterlockedDecrement(int* p0);

    [DllImport("kernel32.dll", EntryPoint = "InterlockedIncrement", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int InterlockedIncrement(int* p0);

    [DllImport("msvcrt.dll", EntryPoint = "memmove", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* memmove(void* p0, void* p1, uint p2);

    [DllImport("msvcrt.dll", EntryPoint = "_wcsicmp", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int _wcsicmp(char* p0, char* p1);

    [DllImport("msvcrt.dll", EntryPoint = "_i64tow", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe char* _i64tow(long p0, char* p1, int p2);

    [DllImport("msvcrt.dll", EntryPoint = "wcsncmp", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int wcsncmp(char* p0, char* p1, uint p2);

    [DllImport("msvcrt.dll", EntryPoint = "_wtoi64", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe long _wtoi64(char* p0);

    [DllImport("msvcrt.dll", EntryPoint = "_wcsnicmp", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int _wcsnicmp(char* p0, char* p1, uint p2);

    [DllImport("kernel32.dll", EntryPoint = "GetSystemTime", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void GetSystemTime(_SYSTEMTIME* p0);

    /// <summary>
    /// srand seeds and rand feeds StoreRandom, which takes at most 15 bits per call because the C
    /// runtime rand returns values up to 32767.
    /// </summary>
    [DllImport("msvcrt.dll", EntryPoint = "srand", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void srand(uint p0);

    [DllImport("msvcrt.dll", EntryPoint = "rand", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int rand();

    /// <summary>
    /// Updates a running Adler-32 checksum: the low 16 bits of adler hold the byte sum and the high
    /// 16 bits the sum of those sums, both modulo 65521, the largest prime below 65536. For the
    /// single byte "a" starting from 1, adler becomes 98 and sum2 98, giving 0x00620062.
    /// </summary>
    internal static unsafe uint adler32(uint adler, byte* buf, uint len)
    {
        // sum2 takes the high half before the mask leaves only the low half in adler.
        uint sum2 = adler >> 16;
        adler &= 65535u;
        // Single-byte path: after one addition each half is below twice 65521, so one conditional
        // subtraction per half keeps both reduced.
        if (len == 1u)
        {
            adler = *buf + adler;
            if (adler >= 65521u)
            {
                adler -= 65521u;
            }

            sum2 += adler;
            if (sum2 >= 65521u)
            {
                sum2 -= 65521u;
            }

            return sum2 << 16 | adler;
        }

        // A null buffer returns 1, the Adler-32 starting value, so passing null yields the seed.
        if (buf == null)
        {
            return 1u;
        }

        // Short input: at most 15 bytes of 255 add under 3825 to adler, so one subtraction reduces
        // it, while sum2 can grow further and needs the full modulo.
        if (len < 16u)
        {
            while (len != 0u)
            {
                len -= 1u;
                adler = *buf + adler;
                buf++;
                sum2 += adler;
            }

            if (adler >= 65521u)
            {
                adler -= 65521u;
            }

            return (sum2 % 65521u) << 16 | adler;
        }

        // 5552 bytes, 347 blocks of 16, is the most that can be summed before sum2 could overflow
        // 32 bits, so both sums are reduced once per chunk rather than once per byte.
        while (len >= 5552u)
        {
            len -= 5552u;
            for (uint blocks = 347u; blocks != 0u; blocks--)
            {
                for (int i = 0; i < 16; i++)
                {
                    adler = buf[i] + adler;
                    sum2 += adler;
                }

                buf += 16;
            }

            adler %= 65521u;
            sum2 %= 65521u;
        }

        // Remainder under 5552 bytes: whole 16-byte blocks, then single bytes, then one final
        // reduction of both sums.
        if (len != 0u)
        {
            while (len >= 16u)
            {
                len -= 16u;
                for (int i = 0; i < 16; i++)
                {
                    adler = buf[i] + adler;
                    sum2 += adler;
                }

                buf += 16;
            }

            while (len != 0u)
            {
                len -= 1u;
                adler = *buf + adler;
                buf++;
                sum2 += adler;
            }

            adler %= 65521u;
            sum2 %= 65521u;
        }

        return sum2 << 16 | adler;
    }

    /// <summary>
    /// A null buffer returns 0 whatever crc was passed in; otherwise crc32_compute does all the
    /// work.
    /// </summary>
    internal static unsafe uint crc32(uint crc, byte* buf, uint len)
    {
        if (buf == null)
        {
            return 0u;
        }

        return crc32_compute(crc, buf, len);
    }

    /// <summary>
    /// Returns a compression stream to its starting state without freeing anything. It returns -2
    /// unless the stream, its state pointer at +28, and both words at +32 and +36 are nonzero.
    /// </summary>
    internal static unsafe int deflateReset(z_stream_s* strm)
    {
        if (strm != null)
        {
            internal_state* state = *(internal_state**)((byte*)strm + 28);
            if (state != null && *(int*)((byte*)strm + 32) != 0 && *(int*)((byte*)strm + 36) != 0)
            {
                *(int*)((byte*)strm + 20) = 0;
                *(int*)((byte*)strm + 8) = 0;
                *(int*)((byte*)strm + 24) = 0;
                *(int*)((byte*)strm + 44) = 2;
                *(int*)((byte*)state + 20) = 0;
                *(int*)((byte*)state + 16) = *(int*)((byte*)state + 8);
                // A negative value at +24 is stored back as its absolute value before the status
                // and the stream word at +48 are chosen from it.
                int wrap = *(int*)((byte*)state + 24);
                if (wrap < 0)
                {
                    *(int*)((byte*)state + 24) = -wrap;
                }

                wrap = *(int*)((byte*)state + 24);
                int status;
                if (wrap == 0)
                {
                    status = 113;
                }
                else
                {
                    status = 42;
                }

                *(int*)((byte*)state + 4) = status;
                *(int*)((byte*)strm + 48) = wrap != 2 ? 1 : 0;
                *(int*)((byte*)state + 40) = 0;
                // The stream word at +48 was set to 1, the Adler-32 starting value, unless wrap is
                // 2, in which case it is 0. _tr_init and lm_init then reset the tree and match
                // state.
                _tr_init(state);
                lm_init(state);
                return 0;
            }
        }

        return -2;
    }

    /// <summary>
    /// Walks the hash chain backwards from cur_match, looking for the longest run of window bytes
    /// equal to those at the current position (+108), capped at 258. It stores the best start at
    /// +112 and returns its length, never more than the lookahead at +116.
    /// </summary>
    internal static unsafe uint longest_match(internal_state* s, uint cur_match)
    {
        uint chainLength = *(uint*)((byte*)s + 124);
        int strStart = *(int*)((byte*)s + 108);
        byte* window = *(byte**)((byte*)s + 56);
        byte* scan = window + strStart;
        int prevLength = *(int*)((byte*)s + 120);
        int bestLength = prevLength;
        int niceMatch = *(int*)((byte*)s + 144);
        uint windowSize = *(uint*)((byte*)s + 44);
        uint limit;
        // Candidates must lie within windowSize - 262 bytes behind the current position. For
        // example, windowSize 32768 and strStart 40000 give a limit of 7494, and the walk stops at
        // the first chain entry at or below it.
        if ((uint)strStart > windowSize - 262u)
        {
            limit = (uint)strStart - windowSize + 262u;
        }
        else
        {
            limit = 0u;
        }

        ushort* prev = *(ushort**)((byte*)s + 64);
        uint windowMask = *(uint*)((byte*)s + 52);
        byte* strEnd = window + strStart + 258;
        // The bytes at bestLength - 1 and bestLength are cached because a candidate can only beat
        // the current best if both match, so most candidates are rejected after two compares.
        byte scanEnd1 = scan[bestLength - 1];
        byte scanEnd = scan[bestLength];
        // Once the previous match already reached the length at +140, only a quarter of the chain
        // is searched; a chain length of 128 becomes 32.
        if ((uint)prevLength >= *(uint*)((byte*)s + 140))
        {
            chainLength >>= 2;
        }

        uint lookahead = *(uint*)((byte*)s + 116);
        // A match cannot be used beyond the remaining lookahead, so the early-exit length is
        // capped to it.
        if ((uint)niceMatch > lookahead)
        {
            niceMatch = (int)lookahead;
        }

        do
        {
            byte* match = window + cur_match;
            if (match[bestLength] == scanEnd && match[bestLength - 1] == scanEnd1 && *match == *scan)
            {
                match++;
                // The first two bytes are checked on their own. The scan then starts at offset 2
                // and compares eight bytes per pass until a byte differs or scan reaches strEnd,
                // 258 bytes past the start.
                if (*match == scan[1])
                {
                    scan += 2;
                    match++;
                    do
                    {
                    } while (*++scan == *++match && *++scan == *++match && *++scan == *++match &&
                             *++scan == *++match && *++scan == *++match && *++scan == *++match &&
                             *++scan == *++match && *++scan == *++match && scan < strEnd);

                    // scan stops on the first unequal byte, so scan - strEnd + 258 is the number
                    // of equal bytes. scan is then rewound to the current position for the next
                    // candidate.
                    int length = (int)(scan - strEnd) + 258;
                    scan = strEnd - 258;
                    if (length > bestLength)
                    {
                        *(uint*)((byte*)s + 112) = cur_match;
                        bestLength = length;
                        // Reaching niceMatch ends the search; otherwise the cached end bytes are
                        // refreshed for the longer bestLength.
                        if (length >= niceMatch)
                        {
                            break;
                        }

                        scanEnd1 = scan[bestLength - 1];
                        scanEnd = scan[bestLength];
                    }
                }
            }

            // prev, indexed by position masked with the value at +52, links each window position
            // to the previous position with the same hash.
            cur_match = prev[cur_match & windowMask];
            if (cur_match <= limit)
            {
                break;
            }

            chainLength -= 1u;
        } while (chainLength != 0u);

        if ((uint)bestLength <= lookahead)
        {
            return (uint)bestLength;
        }

        return lookahead;
    }

    /// <summary>
    /// Tests only the single candidate cur_match, with no chain walk. It returns 2, below the
    /// 3-byte minimum, when the first two bytes differ or fewer than 3 bytes match. Otherwise it
    /// stores cur_match at +112 and returns the length capped by the lookahead.
    /// </summary>
    internal static unsafe uint longest_match_fast(internal_state* s, uint cur_match)
    {
        byte* window = *(byte**)((byte*)s + 56);
        byte* scan = window + *(int*)((byte*)s + 108);
        byte* strEnd = scan + 258;
        byte* match = window + cur_match;
        if (*match == *scan && match[1] == scan[1])
        {
            scan += 2;
            match += 2;
            do
            {
            } while (*++scan == *++match && *++scan == *++match && *++scan == *++match &&
                     *++scan == *++match && *++scan == *++match && *++scan == *++match &&
                     *++scan == *++match && *++scan == *++match && scan < strEnd);

            int length = (int)(scan - strEnd) + 258;
            if (length < 3)
            {
                return 2u;
            }

            *(uint*)((byte*)s + 112) = cur_match;
            uint lookahead = *(uint*)((byte*)s + 116);
            if ((uint)length <= lookahead)
            {
                return (uint)length;
            }

            return lookahead;
        }

        return 2u;
    }

    /// <summary>
    /// Resets a decompression stream's state in place: counters and mode fields are zeroed, and the
    /// three table pointers at +76, +80 and +108 all point to the area 1328 bytes into the state.
    /// It returns -2 for a null stream or null state.
    /// </summary>
    internal static unsafe int inflateReset(z_stream_s* strm)
    {
        if (strm != null)
        {
            byte* state = *(byte**)((byte*)strm + 28);
            if (state != null)
            {
                *(int*)(state + 28) = 0;
                *(int*)((byte*)strm + 20) = 0;
                *(int*)((byte*)strm + 8) = 0;
                *(int*)((byte*)strm + 24) = 0;
                *(int*)((byte*)strm + 48) = 1;
                *(int*)state = 0;
                *(int*)(state + 4) = 0;
                *(int*)(state + 12) = 0;
                *(int*)(state + 20) = 32768;
                *(int*)(state + 32) = 0;
                *(int*)(state + 40) = 0;
                *(int*)(state + 44) = 0;
                *(int*)(state + 48) = 0;
                *(int*)(state + 56) = 0;
                *(int*)(state + 60) = 0;
                byte* codes = state + 1328;
                *(byte**)(state + 108) = codes;
                *(byte**)(state + 80) = codes;
                *(byte**)(state + 76) = codes;
                return 0;
            }
        }

        return -2;
    }

    /// <summary>
    /// Drops one reference at +36. The caller whose decrement reaches zero saves the cluster when
    /// flag value 2 is set at +40 and then destroys it, so Self must not be used afterwards.
    /// *Result keeps an earlier error, because the save result is stored only when *Result is still
    /// 0.
    /// </summary>
    internal static unsafe void TDataClusterUnUse(DataClusterStruct* Self, int* Result)
    {
        int saveResult = 0;
        if (InterlockedDecrement((int*)((byte*)Self + 36)) == 0)
        {
            if ((*(int*)((byte*)Self + 40) & 2) != 0)
            {
                saveResult = TDataClusterSave(Self);
            }

            TDataClusterDestroy(Self);
        }

        if (*Result == 0)
        {
            *Result = saveResult;
        }
    }

    /// <summary>
    /// Orders clusters by the unsigned 64-bit key at offset 0, returning -1, 0 or 1 instead of a
    /// difference that could overflow an int.
    /// </summary>
    internal static unsafe int TDataClustersListCompareItems(void* Item1, void* Item2)
    {
        ulong first = *(ulong*)Item1;
        ulong second = *(ulong*)Item2;
        if (first < second)
        {
            return -1;
        }

        if (first > second)
        {
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Releases the lock an enumerator holds on Object. The object embedded at enumerator offset 40
    /// is guarded by the enumerator's mutex at +76. The enumerator's current object at +8 stays
    /// locked and referenced. Any other object loses one reference and goes through
    /// TStorageAddObjectToCache, which also releases its mutex.
    /// </summary>
    internal static unsafe void TStorageEnumeratorUnlockObject(StorageEnumeratorStruct* Self,
        ObjectHolderStruct* Holder, StorageObjectStruct* Object)
    {
        if ((byte*)Object == (byte*)Self + 40)
        {
            GCHandle handle = (GCHandle)(IntPtr)(*(int*)((byte*)Self + 76));
            (handle.Target as Mutex).ReleaseMutex();
        }
        else if ((byte*)Object != *(byte**)((byte*)Self + 8))
        {
            InterlockedDecrement((int*)((byte*)Object + 40));
            TStorageAddObjectToCache(*(StorageStruct**)Object, Object);
        }
    }

    /// <summary>
    /// Resizes the item array to NewCapacity 4-byte slots: malloc when there is no array, realloc
    /// otherwise, and free at zero. On allocation failure it returns -19 and leaves the old array
    /// and the capacity at offset 8 as they were, because a failed realloc keeps the original
    /// block. The count at offset 4 is not touched.
    /// </summary>
    internal static unsafe int TListSetCapacity(ListStruct* Self, int NewCapacity)
    {
        int result = 0;
        if (NewCapacity != *(int*)((byte*)Self + 8))
        {
            if (NewCapacity != 0)
            {
                void* items = *(void**)Self;
                void** newItems;
                if (items == null)
                {
                    newItems = (void**)malloc((uint)(NewCapacity << 2));
                }
                else
                {
                    newItems = (void**)realloc(items, (uint)(NewCapacity << 2));
                }

                if (newItems == null)
                {
                    return -19;
                }

                *(void***)Self = newItems;
            }
            else
            {
                free(*(void**)Self);
                *(void**)Self = null;
            }

            *(int*)((byte*)Self + 8) = NewCapacity;
        }

        return result;
    }

    /// <summary>
    /// Compares item pointers by address, so such lists are ordered by identity.
    /// </summary>
    internal static unsafe int TListCompareItems(void* Item1, void* Item2)
    {
        if (Item1 < Item2)
        {
            return -1;
        }

        return Item1 > Item2 ? 1 : 0;
    }

    /// <summary>
    /// The count is set to 0 before the array is freed and the capacity zeroed; a list with
    /// capacity 0 has no array to free.
    /// </summary>
    internal static unsafe void TListClear(ListStruct* Self)
    {
        TListSetCount(Self, 0);
        if (0 != *(int*)((byte*)Self + 8))
        {
            free(*(void**)Self);
            *(void**)Self = null;
            *(int*)((byte*)Self + 8) = 0;
        }
    }

    /// <summary>
    /// Removes the slot at Index by shifting later slots down one. Index is not bounds-checked, so
    /// it must be below the current count. With count 5 and Index 1, the count becomes 4 and slots
    /// 2 to 4 move down.
    /// </summary>
    internal static unsafe void TListDelete(ListStruct* Self, int Index)
    {
        *(int*)((byte*)Self + 4) = *(int*)((byte*)Self + 4) - 1;
        int count = *(int*)((byte*)Self + 4);
        if (Index < count)
        {
            byte* item = *(byte**)Self + Index * 4;
            memmove(item, item + 4, (uint)(count - Index << 2));
        }
    }

    /// <summary>
    /// Attaches Self to its parent and holder. The depth at +44 is 1 for a root and the parent's
    /// depth plus 1 otherwise. The holder at +24 and the holder's pointer at +16 are linked both
    /// ways, and the base page number goes to +32.
    /// </summary>
    internal static unsafe void TStorageObjectSet(StorageObjectStruct* Self, StorageObjectStruct* Parent,
        ObjectHolderStruct* Holder, uint BasePageNumber)
    {
        *(StorageObjectStruct**)((byte*)Self + 28) = Parent;
        if (Parent == null)
        {
            *(int*)((byte*)Self + 44) = 1;
        }
        else
        {
            *(int*)((byte*)Self + 44) = *(int*)((byte*)Parent + 44) + 1;
        }

        *(ObjectHolderStruct**)((byte*)Self + 24) = Holder;
        *(StorageObjectStruct**)((byte*)Holder + 16) = Self;
        *(uint*)((byte*)Self + 32) = BasePageNumber;
    }

    /// <summary>
    /// Acquires the object's mutex, whose GCHandle is kept as an int at offset 36. A .NET Mutex can
    /// be re-acquired by the thread that owns it, so nested locks from one thread do not block, but
    /// each WaitOne needs its own ReleaseMutex.
    /// </summary>
    internal static unsafe void TStorageObjectLock(StorageObjectStruct* Self)
    {
        GCHandle handle = (GCHandle)(IntPtr)(*(int*)((byte*)Self + 36));
        (handle.Target as Mutex).WaitOne();
    }

    /// <summary>
    /// Releases one acquisition of the object's mutex; ReleaseMutex throws if the calling thread
    /// does not own it.
    /// </summary>
    internal static unsafe void TStorageObjectUnLock(StorageObjectStruct* Self)
    {
        GCHandle handle = (GCHandle)(IntPtr)(*(int*)((byte*)Self + 36));
        (handle.Target as Mutex).ReleaseMutex();
    }

    /// <summary>
    /// Takes a reference at +40 and removes the object from the storage's unused-object list, so it
    /// is no longer listed as unused while held.
    /// </summary>
    internal static unsafe void TStorageObjectUse(StorageObjectStruct* Self)
    {
        InterlockedIncrement((int*)((byte*)Self + 40));
        TStorageDeleteObjectFromCache(*(StorageStruct**)Self, Self);
    }

    /// <summary>
    /// Reverses TStorageObjectUse and returns the new count. TStorageAddObjectToCache releases the
    /// object's mutex, so the caller must hold it.
    /// </summary>
    internal static unsafe int TStorageObjectUnUseAndUnLock(StorageObjectStruct* Self)
    {
        int result = InterlockedDecrement((int*)((byte*)Self + 40));
        TStorageAddObjectToCache(*(StorageStruct**)Self, Self);
        return result;
    }

    /// <summary>
    /// Starts a transaction in the slot at +48 and registers the object in it; returns -10 if the
    /// slot is already filled.
    /// </summary>
    internal static unsafe int TStorageObjectStartTransaction(StorageObjectStruct* Self)
    {
        int result;
        TransactionStruct** transaction = (TransactionStruct**)((byte*)Self + 48);
        if (*transaction != null)
        {
            result = -10;
        }
        else
        {
            result = TStorageStartTransaction(*(StorageStruct**)Self, transaction, 2u);
            if (result == 0)
            {
                result = TTransactionAddObject(*transaction, Self);
            }
        }

        return result;
    }

    /// <summary>
    /// Like TStorageObjectStartTransaction, but an existing transaction is reused. *OwnTransaction
    /// tells the caller whether it started one here and so must commit or roll it back itself.
    /// </summary>
    internal static unsafe int TStorageObjectCheckTransaction(StorageObjectStruct* Self, bool* OwnTransaction)
    {
        int result = 0;
        TransactionStruct** transaction = (TransactionStruct**)((byte*)Self + 48);
        if (*transaction != null)
        {
            *OwnTransaction = false;
        }
        else
        {
            *OwnTransaction = true;
            result = TStorageStartTransaction(*(StorageStruct**)Self, transaction, 2u);
            if (result == 0)
            {
                result = TTransactionAddObject(*transaction, Self);
            }
        }

        return result;
    }

    /// <summary>
    /// Commits whatever transaction is in the slot at +48, so one must have been started or joined
    /// first.
    /// </summary>
    internal static unsafe int TStorageObjectCommitTransaction(StorageObjectStruct* Self)
    {
        return TStorageCommitTransaction(*(StorageStruct**)Self, *(TransactionStruct**)((byte*)Self + 48), 0, 0u);
    }

    /// <summary>
    /// An empty tag is added by passing size 0 and a null data pointer.
    /// </summary>
    internal static unsafe int TStorageObjectAddEmptyTag(StorageObjectStruct* Self, ushort TagID,
        uint* TagPageNumber, TransactionStruct* Transaction)
    {
        return TStorageObjectAddTag(Self, TagID, 0, null, TagPageNumber, Transaction);
    }

    /// <summary>
    /// Builds a mode word from attributes. Attribute flag value 2 selects type bits 16384;
    /// otherwise the type is (bit 32 | 128) &lt;&lt; 8, giving 32768 or 40960. A BaseFileMode of
    /// uint.MaxValue becomes 438 (octal 666) for files or 511 (octal 777) for directories. The mask
    /// 0xFFFF0FFF clears bits 12 to 15 of the base before the type is added, so a directory with no
    /// base mode gives 511 | 16384 = 16895.
    /// </summary>
    internal static unsafe void TStorageObjectComposeFileMode(uint Attributes, uint BaseFileMode,
        uint* ResultFileMode)
    {
        uint isDirectory = Attributes & 2u;
        uint fileType;
        if (isDirectory != 0u)
        {
            fileType = 16384u;
        }
        else
        {
            fileType = ((Attributes & 32u) | 128u) << 8;
        }

        if (BaseFileMode == uint.MaxValue)
        {
            int defaultMode;
            if (isDirectory == 0u)
            {
                defaultMode = 438;
            }
            else
            {
                defaultMode = 511;
            }

            BaseFileMode = (uint)defaultMode;
        }

        *ResultFileMode = (BaseFileMode & 4294905855u) | fileType;
    }

    /// <summary>
    /// Locks the object, joins the transaction at +48 or starts its own, and resizes through
    /// TStorageObjectInternalSetDataSize. It then commits its own transaction on success or rolls
    /// it back on failure, and unlocks. A transaction that was already present belongs to an outer
    /// caller and is neither committed nor rolled back here. A rollback's own result is ignored, so
    /// the first error is reported.
    /// </summary>
    internal static unsafe int TStorageObjectSetDataSize(StorageObjectStruct* Self, ulong NewSize,
        [MarshalAs(UnmanagedType.U1)] bool ChangeActualSize, [MarshalAs(UnmanagedType.U1)] bool IncreaseSize)
    {
        GCHandle lockHandle = (GCHandle)(IntPtr)(*(int*)((byte*)Self + 36));
        (lockHandle.Target as Mutex).WaitOne();
        int transactionResult = 0;
        bool ownTransaction;
        if (*(int*)((byte*)Self + 48) != 0)
        {
            ownTransaction = false;
        }
        else
        {
            ownTransaction = true;
            transactionResult = TStorageStartTransaction(*(StorageStruct**)Self,
                (TransactionStruct**)((byte*)Self + 48), 2u);
            if (transactionResult == 0)
            {
                transactionResult = TTransactionAddObject(*(TransactionStruct**)((byte*)Self + 48), Self);
            }
        }

        int result = transactionResult;
        if (transactionResult == 0)
        {
            result = TStorageObjectInternalSetDataSize(Self, NewSize, ChangeActualSize, IncreaseSize);
        }

        if (ownTransaction)
        {
            if (result == 0)
            {
                result = TStorageCommitTransaction(*(StorageStruct**)Self,
                    *(TransactionStruct**)((byte*)Self + 48), 0, 0u);
            }
            else
            {
                TStorageRollbackTransaction(*(StorageStruct**)Self, *(TransactionStruct**)((byte*)Self + 48), 0,
                    0u);
            }
        }

        // The mutex is released only after the transaction ends, so the lock also covers the
        // commit or rollback.
        GCHandle unlockHandle = (GCHandle)(IntPtr)(*(int*)((byte*)Self + 36));
        (unlockHandle.Target as Mutex).ReleaseMutex();
        return result;
    }

    /// <summary>
    /// Uses the same lock and transaction pattern as TStorageObjectSetDataSize around
    /// TStorageObjectRetriveActualDataSize. The reported size is the larger of the values at +80
    /// and +72, and +80 is ignored when all its bits are set. With +72 = 1000 and +80 = 4096 it
    /// reports 4096; with +80 = ulong.MaxValue it reports 1000. Any failure writes 0.
    /// </summary>
    internal static unsafe int TStorageObjectGetActualDataSize(StorageObjectStruct* Self, ulong* ActualDataSize)
    {
        GCHandle lockHandle = (GCHandle)(IntPtr)(*(int*)((byte*)Self + 36));
        (lockHandle.Target as Mutex).WaitOne();
        int transactionResult = 0;
        bool ownTransaction;
        if (*(int*)((byte*)Self + 48) != 0)
        {
            ownTransaction = false;
        }
        else
        {
            ownTransaction = true;
            transactionResult = TStorageStartTransaction(*(StorageStruct**)Self,
                (TransactionStruct**)((byte*)Self + 48), 2u);
            if (transactionResult == 0)
            {
                transactionResult = TTransactionAddObject(*(TransactionStruct**)((byte*)Self + 48), Self);
            }
        }

        int result = transactionResult;
        bool sizeKnown = false;
        if (transactionResult == 0)
        {
            result = TStorageObjectRetriveActualDataSize(Self);
            if (result == 0)
            {
                ulong actualSize = *(ulong*)((byte*)Self + 80);
                if (actualSize != ulong.MaxValue && actualSize > *(ulong*)((byte*)Self + 72))
                {
                    *ActualDataSize = actualSize;
                }
                else
                {
                    *ActualDataSize = *(ulong*)((byte*)Self + 72);
                }

                sizeKnown = true;
            }
        }

        if (!sizeKnown)
        {
            *ActualDataSize = 0UL;
        }

        if (ownTransaction)
        {
            if (result == 0)
            {
                result = TStorageCommitTransaction(*(StorageStruct**)Self,
                    *(TransactionStruct**)((byte*)Self + 48), 0, 0u);
            }
            else
            {
                TStorageRollbackTransaction(*(StorageStruct**)Self, *(TransactionStruct**)((byte*)Self + 48), 0,
                    0u);
            }
        }

        GCHandle unlockHandle = (GCHandle)(IntPtr)(*(int*)((byte*)Self + 36));
        (unlockHandle.Target as Mutex).ReleaseMutex();
        return result;
    }

    /// <summary>
    /// Resizes the page list at +96 and then updates index pages between the old count at +92 and
    /// NewCount, always passing the smaller bound first. Shrinking 10 to 6 and growing 6 to 10 both
    /// pass (6, 10). The count at +92 itself is not changed here.
    /// </summary>
    internal static unsafe int TStorageObjectSetDataPagesCount(StorageObjectStruct* Self, uint NewCount)
    {
        int result = TListSetCount(*(ListStruct**)((byte*)Self + 96), (int)NewCount);
        if (result == 0)
        {
            uint oldCount = *(uint*)((byte*)Self + 92);
            if (NewCount < oldCount)
            {
                result = TStorageObjectUpdateDataIndexPages(Self, NewCount, oldCount);
            }
            else
            {
                result = TStorageObjectUpdateDataIndexPages(Self, oldCount, NewCount);
            }
        }

        return result;
    }

    /// <summary>
    /// Stores the increasing gaps 1, 5, 19, 41, 109, ... from offset 40 until three times the
    /// latest gap reaches the count at +4. It returns the index of the gap before that one, or 0.
    /// With count 50, the gaps 1, 5 and 19 are stored (3 * 19 = 57 reaches 50) and 1 is returned,
    /// which selects gap 5.
    /// </summary>
    internal static unsafe int TObjectHoldersListCalcIncremens(ObjectHoldersListStruct* Self)
    {
        int evenFactor = 1;
        int oddFactor = 1;
        int power = 1;
        int index = -1;
        int* count = (int*)((byte*)Self + 4);
        int* increment = (int*)((byte*)Self + 36);
        do
        {
            index++;
            // The pointer is advanced before each write, so the first gap lands at offset 40, not
            // 36.
            increment++;
            if (index % 2 != 0)
            {
                *increment = (power << 3) - oddFactor * 6 + 1;
            }
            else
            {
                *increment = (power - evenFactor) * 9 + 1;
                oddFactor <<= 1;
                evenFactor <<= 1;
            }

            power <<= 1;
        } while (*increment * 3 < *count);

        int result;
        if (index > 0)
        {
            result = index - 1;
        }
        else
        {
            result = 0;
        }

        return result;
    }

    /// <summary>
    /// Allocates a 224-byte record and sets up its header: the words at 0, 4 and 8 become 0, the
    /// byte at 12 becomes 1, and the word at 16 becomes DefaultObjectsCacheSize. The pointer at 48
    /// points to offset 200 inside the same block. It returns null when malloc fails.
    /// </summary>
    internal static unsafe StorageObjectsListStruct* TStorageObjectsListCreate()
    {
        StorageObjectsListStruct* result = (StorageObjectsListStruct*)malloc(224u);
        if (result != null)
        {
            *(int*)result = 0;
            *(int*)((byte*)result + 4) = 0;
            *(int*)((byte*)result + 8) = 0;
            *((byte*)result + 12) = 1;
            *(int*)((byte*)result + 16) = DefaultObjectsCacheSize;
            *(byte**)((byte*)result + 48) = (byte*)result + 200;
        }

        return result;
    }

    /// <summary>
    /// The result is the difference of the ints at offset 4, so the two values must differ by less
    /// than 2^31 for the sign to give the right order.
    /// </summary>
    internal static unsafe int TPagesListCompareItems(void* Item1, void* Item2)
    {
        return *(int*)((byte*)Item1 + 4) - *(int*)((byte*)Item2 + 4);
    }

    /// <summary>
    /// Records only the first nonzero error in *IOResult and passes Value through, so a chain of
    /// close steps can continue while the earliest failure is kept.
    /// </summary>
    internal static unsafe int SetCloseError(int* IOResult, int Value)
    {
        if (Value != 0 && *IOResult == 0)
        {
            *IOResult = Value;
        }

        return Value;
    }

    /// <summary>
    /// The separator can change only while the byte at offset 4 is 0; otherwise it returns -14 and
    /// nothing changes. Other entry points here need that byte set before they work, so settings
    /// must come first.
    /// </summary>
    internal static unsafe int TStorageSetSeparator(StorageStruct* Self,
        [MarshalAs(UnmanagedType.U2)] char Value)
    {
        int result = 0;
        if (*((byte*)Self + 4) != 0)
        {
            result = -14;
        }
        else
        {
            *(char*)((byte*)Self + 10) = Value;
        }

        return result;
    }

    /// <summary>
    /// Reverses the byte order of a 64-byte directory entry in place: five 32-bit fields, then 22
    /// 16-bit name characters. Swapping twice restores the original.
    /// </summary>
    internal static unsafe void TStorageSwapDirectoryEntry(DirectoryEntryStruct* Entry)
    {
        byte* entry = (byte*)Entry;
        *(uint*)entry = SwapLongWord(*(uint*)entry);
        *(uint*)(entry + 4) = SwapLongWord(*(uint*)(entry + 4));
        *(uint*)(entry + 8) = SwapLongWord(*(uint*)(entry + 8));
        *(uint*)(entry + 12) = SwapLongWord(*(uint*)(entry + 12));
        *(uint*)(entry + 16) = SwapLongWord(*(uint*)(entry + 16));
        byte* name = entry + 20;
        uint count = 22u;
        do
        {
            *(ushort*)name = SwapWord(*(ushort*)name);
            name += 2;
            count -= 1u;
        } while (count > 0u);
    }

    /// <summary>
    /// Converts a page between stored and native byte order in place. Reading says which side is
    /// native: fields that steer the conversion (page type, used size, tag id and size) are read
    /// after their swap when reading and before it when writing. The type stored at +56 swaps every
    /// 16-bit word, type 22350 has its own fixed layout, and other types swap a common header and
    /// then a type-specific body.
    /// </summary>
    internal static unsafe void TStorageSwapData(StorageStruct* Self, BasePageHeaderStruct* PageData,
        [MarshalAs(UnmanagedType.U1)] bool Reading)
    {
        byte* data = (byte*)PageData;
        ushort rawType = *(ushort*)data;
        uint pageType;
        if (Reading)
        {
            pageType = SwapWord(rawType);
        }
        else
        {
            pageType = rawType;
        }

        *(ushort*)data = SwapWord(rawType);
        // Pages of the type at +56 are treated as 16-bit words over the page size at +48. Word 0
        // was swapped just above, so the loop starts at 1.
        if ((int)pageType == *(int*)((byte*)Self + 56))
        {
            uint wordCount = (uint)*(int*)((byte*)Self + 48) >> 1;
            for (uint i = 1u; i < wordCount; i++)
            {
                *(ushort*)(data + i * 2u) = SwapWord(*(ushort*)(data + i * 2u));
            }

            return;
        }

        *(uint*)(data + 4) = SwapLongWord(*(uint*)(data + 4));
        *(uint*)(data + 8) = SwapLongWord(*(uint*)(data + 8));
        // Type 22350 swaps a word at 12, 64 words from 14, scalars up to 168, a 64-byte directory
        // entry at 172, and 32-bit fields at 240, 244 and 252. Bytes 236 to 239 and 248 to 251
        // keep their order.
        if (pageType == 22350u)
        {
            *(ushort*)(data + 12) = SwapWord(*(ushort*)(data + 12));
            byte* words = data + 14;
            uint wordCount = 64u;
            do
            {
                *(ushort*)words = SwapWord(*(ushort*)words);
                words += 2;
                wordCount -= 1u;
            } while (wordCount > 0u);

            *(uint*)(data + 144) = SwapLongWord(*(uint*)(data + 144));
            *(uint*)(data + 148) = SwapLongWord(*(uint*)(data + 148));
            *(uint*)(data + 152) = SwapLongWord(*(uint*)(data + 152));
            *(uint*)(data + 156) = SwapLongWord(*(uint*)(data + 156));
            *(ushort*)(data + 160) = SwapWord(*(ushort*)(data + 160));
            *(ushort*)(data + 162) = SwapWord(*(ushort*)(data + 162));
            *(uint*)(data + 164) = SwapLongWord(*(uint*)(data + 164));
            *(uint*)(data + 168) = SwapLongWord(*(uint*)(data + 168));
            TStorageSwapDirectoryEntry((DirectoryEntryStruct*)(data + 172));
            *(uint*)(data + 240) = SwapLongWord(*(uint*)(data + 240));
            *(uint*)(data + 244) = SwapLongWord(*(uint*)(data + 244));
            *(uint*)(data + 252) = SwapLongWord(*(uint*)(data + 252));
            return;
        }

        *(uint*)(data + 12) = SwapLongWord(*(uint*)(data + 12));
        *(uint*)(data + 16) = SwapLongWord(*(uint*)(data + 16));
        *(uint*)(data + 20) = SwapLongWord(*(uint*)(data + 20));
        *(uint*)(data + 24) = SwapLongWord(*(uint*)(data + 24));
        // Type 32 keeps one 32-bit field at 28, which is swapped in its own case below, so the two
        // 16-bit swaps are skipped for it.
        if (pageType != 32u)
        {
            *(ushort*)(data + 28) = SwapWord(*(ushort*)(data + 28));
            *(ushort*)(data + 30) = SwapWord(*(ushort*)(data + 30));
        }

        // The switch is on pageType - 31: cases 0 and 6 are types 31 and 37, case 1 is type 32 and
        // case 2 is type 33. Every other type needs only the header swap already done.
        switch ((int)pageType - 31)
        {
            case 0:
            case 6:
            {
                // Types 31 and 37 swap every 16-bit word after the 32-byte header, for example
                // 2032 words on a 4096-byte page.
                uint wordCount = (uint)(*(int*)((byte*)Self + 48) - 32) >> 1;
                for (uint i = 0u; i < wordCount; i++)
                {
                    *(ushort*)(data + 32 + i * 2u) = SwapWord(*(ushort*)(data + 32 + i * 2u));
                }

                return;
            }
            case 1:
            {
                // Type 32: the used size at 32 bounds the tag walk. It is read before or after its
                // swap according to Reading, then clamped to the page size so the walk stays
                // inside the page.
                ushort rawUsed = *(ushort*)(data + 32);
                ushort usedSize = rawUsed;
                if (Reading)
                {
                    usedSize = SwapWord(usedSize);
                }

                ushort offset = 36;
                *(uint*)(data + 28) = SwapLongWord(*(uint*)(data + 28));
                *(ushort*)(data + 32) = SwapWord(rawUsed);
                uint pageSize = *(uint*)((byte*)Self + 48);
                if (usedSize > pageSize)
                {
                    usedSize = (ushort)pageSize;
                }

                // Tags start at offset 36 and each has a 12-byte header, so a used size of 36 or
                // less means there are no tags.
                if (36u >= usedSize)
                {
                    return;
                }

                do
                {
                    if (offset + 12u > usedSize)
                    {
                        break;
                    }

                    byte* tag = data + offset;
                    ushort tagId;
                    ushort tagSize;
                    // When writing, the native id and size are captured before the swap; when
                    // reading, they are swapped first. Either way tagId and tagSize end up as
                    // native values.
                    if (!Reading)
                    {
                        tagId = *(ushort*)tag;
                        tagSize = *(ushort*)(tag + 2);
                        *(ushort*)tag = SwapWord(tagId);
                        *(ushort*)(tag + 2) = SwapWord(tagSize);
                    }
                    else
                    {
                        tagId = SwapWord(*(ushort*)tag);
                        *(ushort*)tag = tagId;
                        tagSize = SwapWord(*(ushort*)(tag + 2));
                        *(ushort*)(tag + 2) = tagSize;
                    }

                    *(uint*)(tag + 4) = SwapLongWord(*(uint*)(tag + 4));
                    *(uint*)(tag + 8) = SwapLongWord(*(uint*)(tag + 8));
                    // A tag smaller than its header, or one that runs past the used size, ends the
                    // walk after its header has been swapped.
                    if (tagSize < 12 || offset + (uint)tagSize > usedSize)
                    {
                        break;
                    }

                    switch (tagId)
                    {
                        // Tag 0 holds three 8-byte doubles and two 32-bit values after byte 16,
                        // and they are swapped only when the tag is at least 48 bytes long.
                        case 0:
                            if (tagSize >= 48)
                            {
                                *(double*)(tag + 16) = SwapDouble(*(double*)(tag + 16));
                                *(double*)(tag + 24) = SwapDouble(*(double*)(tag + 24));
                                *(double*)(tag + 32) = SwapDouble(*(double*)(tag + 32));
                                *(uint*)(tag + 40) = SwapLongWord(*(uint*)(tag + 40));
                                *(uint*)(tag + 44) = SwapLongWord(*(uint*)(tag + 44));
                            }

                            break;
                        // Tag 1 holds 64-byte directory entries after its header. A size of 140
                        // gives (140 - 12) >> 6 = 2 entries, and a partial trailing entry is left
                        // alone.
                        case 1:
                        {
                            uint entryCount = tagSize - 12u >> 6;
                            byte* entry = tag + 12;
                            while (entryCount > 0u)
                            {
                                TStorageSwapDirectoryEntry((DirectoryEntryStruct*)entry);
                                entry += 64;
                                entryCount -= 1u;
                            }

                            break;
                        }
                        // Tag 3 has one 32-bit value after its header, and tag 5 is a run of
                        // 16-bit words. Any other tag id is passed over unchanged.
                        case 3:
                            if (tagSize >= 16)
                            {
                                *(uint*)(tag + 12) = SwapLongWord(*(uint*)(tag + 12));
                            }

                            break;
                        case 5:
                        {
                            uint wordCount = tagSize - 12u >> 1;
                            for (uint i = 0u; i < wordCount; i++)
                            {
                                *(ushort*)(tag + 12 + i * 2u) = SwapWord(*(ushort*)(tag + 12 + i * 2u));
                            }

                            break;
                        }
                    }

                    // Advance by the tag's own size, which has already been checked to stay within
                    // the used size.
                    offset = (ushort)(tagSize + offset);
                } while (offset < usedSize);

                return;
            }
            // Type 33: directory entries start at 32, and their count is the word at +52 divided
            // by 64; 4064 gives 63.
            case 2:
            {
                uint entryCount = (uint)*(int*)((byte*)Self + 52) >> 6;
                byte* entry = data + 32;
                while (entryCount > 0u)
                {
                    TStorageSwapDirectoryEntry((DirectoryEntryStruct*)entry);
                    entry += 64;
                    entryCount -= 1u;
                }

                return;
            }
            default:
                return;
        }
    }

    /// <summary>
    /// Fills a 16-byte partition entry. Bytes 0 to 3 and 5 to 7 are zero, the system id goes to
    /// byte 4, and the start and length go to bytes 8 and 12 in 512-byte sectors. An offset of
    /// 1048576 bytes becomes sector 2048, and any remainder below 512 bytes is dropped.
    /// </summary>
    internal static unsafe void FillPartitionEntry(PartitionTableEntryStruct* Entry, byte SystemID, ulong Offset,
        ulong Size)
    {
        byte* entry = (byte*)Entry;
        entry[0] = 0;
        entry[1] = 0;
        entry[2] = 0;
        entry[3] = 0;
        entry[4] = SystemID;
        entry[5] = 0;
        entry[6] = 0;
        entry[7] = 0;
        *(uint*)(entry + 8) = (uint)(Offset >> 9);
        *(uint*)(entry + 12) = (uint)(Size >> 9);
    }

    /// <summary>
    /// Checks that page CheckPageNumber is a consistent target of a reference from PageNumber. Its
    /// 36-byte header must name itself at +4. Unless it is page 1, it must also have a nonzero type
    /// equal to NeedPageType and an owner at +20 equal to NeedObjectID; 65535 and uint.MaxValue
    /// waive those two tests. LinkPosition then picks the back-link test: 1 checks +12 and counts
    /// the link, 2 checks +16, 3 checks +8, and 4 reads the page and needs exactly one reference.
    /// Out-of-range numbers fail.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TStorageCheckPage(StorageStruct* Self, AnyPageHeaderStruct* PageHeaders,
        byte* PageFlags, uint* PageLinksCount, uint CheckPageNumber, uint PageNumber, uint PagesCount,
        ushort LinkPosition, ushort NeedPageType, uint NeedObjectID, uint NeedPageIndex, ushort NeedTagID,
        uint* UncheckedCount, ushort* PageData)
    {
        bool result = CheckPageNumber < PagesCount;
        if (result)
        {
            byte* header = (byte*)PageHeaders + CheckPageNumber * 36u;
            bool valid = false;
            if (*(int*)(header + 4) == (int)CheckPageNumber)
            {
                valid = true;
                if (CheckPageNumber != 1u)
                {
                    ushort pageType = *(ushort*)header;
                    if ((*(int*)(header + 20) != (int)NeedObjectID && NeedObjectID != uint.MaxValue) ||
                        pageType == 0 || (pageType != NeedPageType && NeedPageType != 65535))
                    {
                        valid = false;
                    }
                }
            }

            result = valid;
            if (result)
            {
                if (LinkPosition == 1)
                {
                    // Page 2 is accepted under page 1 even when its field at +12 does not name
                    // page 1.
                    result = *(int*)(header + 12) == (int)PageNumber ||
                             (CheckPageNumber == 2u && PageNumber == 1u);
                    if (result)
                    {
                        PageLinksCount[CheckPageNumber]++;
                    }
                }
                else if (LinkPosition == 2)
                {
                    result = *(int*)(header + 16) == (int)PageNumber;
                }
                else if (LinkPosition == 3)
                {
                    result = *(int*)(header + 8) == (int)PageNumber;
                }
                else if (LinkPosition == 4)
                {
                    uint links;
                    // When page 1 is read to check page 2, the count starts at 1. The test then
                    // passes only if no further reference to page 2 is found in page 1's body.
                    if (PageNumber == 2u && CheckPageNumber == 1u)
                    {
                        links = 1u;
                    }
                    else
                    {
                        links = 0u;
                    }

                    if (TStorageReadFilePage(Self, (NormalPageHeaderStruct*)PageData, CheckPageNumber) == 0)
                    {
                        byte* data = (byte*)PageData;
                        ushort pageType = *(ushort*)header;
                        // Type 32: the tags from offset 36 are scanned for a 32-bit value at tag
                        // offset 8 equal to PageNumber, stopping at a zero-size tag or the clamped
                        // used size.
                        if (pageType == 32)
                        {
                            uint offset = 36u;
                            uint usedSize = *(ushort*)(data + 32);
                            uint pageSize = *(uint*)((byte*)Self + 48);
                            if (usedSize >= pageSize)
                            {
                                usedSize = pageSize;
                            }

                            while (offset < usedSize)
                            {
                                ushort tagSize = *(ushort*)(data + offset + 2);
                                if (tagSize == 0)
                                {
                                    break;
                                }

                                if (*(int*)(data + offset + 8) == (int)PageNumber)
                                {
                                    links += 1u;
                                }

                                offset = tagSize + offset;
                            }
                        }
                        else if (pageType == 33)
                        {
                            // Type 33: entries start at 32, and entry is set 4 bytes in, so entry
                            // - 4 is the id. The fields compared are the ones
                            // TStorageCheckDirectoryEntry reads as entry[1] and entry[4], and
                            // entries with id 0 are skipped.
                            uint entryCount = (uint)*(int*)((byte*)Self + 52) >> 6;
                            byte* entry = data + 36;
                            while (entryCount > 0u)
                            {
                                if (*(int*)(entry - 4) != 0)
                                {
                                    if (*(int*)entry == (int)PageNumber)
                                    {
                                        links += 1u;
                                    }

                                    if (*(int*)(entry + 12) == (int)PageNumber)
                                    {
                                        links += 1u;
                                    }
                                }

                                entry += 64;
                                entryCount -= 1u;
                            }
                        }
                        else if (pageType == 43)
                        {
                            // Type 43: the body from offset 32 is an array of 32-bit page numbers,
                            // numbering the word at +52 divided by 4.
                            uint itemCount = (uint)*(int*)((byte*)Self + 52) >> 2;
                            byte* item = data + 32;
                            while (itemCount > 0u)
                            {
                                if (*(int*)item == (int)PageNumber)
                                {
                                    links += 1u;
                                }

                                item += 4;
                                itemCount -= 1u;
                            }
                        }

                        // Exactly one reference passes: none means the page is not listed here,
                        // and two or more mean it is listed more than once.
                        result = links == 1u;
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Validates the pages a used directory entry names and repairs the entry in place when they
    /// fail. entry[1] must be a type-32 page owned by entry[0] whose back link names PageNumber; a
    /// failure, or entry[1] of 0, clears the id and sets flag value 2 for the directory page. A
    /// nonzero entry[4] must be a type-31 page linked back the same way, and a failure clears
    /// fields 0, 1, 3 and 4. An entry with id 0 is skipped and counts as valid.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TStorageCheckDirectoryEntry(StorageStruct* Self, DirectoryEntryStruct* Entry,
        AnyPageHeaderStruct* PageHeaders, byte* PageFlags, uint* PageLinksCount, uint PageNumber, uint PagesCount,
        uint* UncheckedCount, ushort* PageData)
    {
        bool result = true;
        uint* entry = (uint*)Entry;
        uint objectId = entry[0];
        if (objectId != 0u)
        {
            uint firstPage = entry[1];
            if (firstPage != 0u)
            {
                if (!TStorageCheckPage(Self, PageHeaders, PageFlags, PageLinksCount, firstPage, PageNumber,
                        PagesCount, 1, 32, objectId, 0u, 65535, UncheckedCount, PageData))
                {
                    result = false;
                    entry[0] = 0u;
                    entry[1] = 0u;
                    PageFlags[PageNumber] |= 2;
                }
            }
            else
            {
                result = false;
                entry[0] = 0u;
                PageFlags[PageNumber] |= 2;
            }

            uint indexPage = entry[4];
            if (indexPage != 0u && !TStorageCheckPage(Self, PageHeaders, PageFlags, PageLinksCount, indexPage,
                    PageNumber, PagesCount, 1, 31, entry[0], 0u, 65535, UncheckedCount, PageData))
            {
                result = false;
                entry[0] = 0u;
                entry[1] = 0u;
                entry[3] = 0u;
                entry[4] = 0u;
                PageFlags[PageNumber] |= 2;
            }
        }

        return result;
    }

    /// <summary>
    /// For a readable type-43 page, zeroes its header type and sets flag value 2 for it. Each page
    /// it names (previous at +12, next at +16, and every 32-bit item from +32) that is in range,
    /// has a nonzero header type and still has flag value 1 gets that flag cleared and adds one to
    /// *UncheckedCount. Because the header type is zeroed, a second call for the same page does
    /// nothing.
    /// </summary>
    internal static unsafe void TStorageMarkIndexPage(StorageStruct* Self, AnyPageHeaderStruct* PageHeaders,
        byte* PageFlags, uint CheckPageNumber, uint PagesCount, uint* UncheckedCount, ushort* PageData)
    {
        if (CheckPageNumber != 0u && CheckPageNumber < PagesCount)
        {
            byte* header = (byte*)PageHeaders + CheckPageNumber * 36u;
            if (*(ushort*)header == 43 &&
                TStorageReadFilePage(Self, (NormalPageHeaderStruct*)PageData, CheckPageNumber) == 0)
            {
                byte* data = (byte*)PageData;
                *(short*)header = 0;
                PageFlags[CheckPageNumber] |= 2;
                uint previous = *(uint*)(data + 12);
                if (previous != 0u && previous < PagesCount &&
                    *(ushort*)((byte*)PageHeaders + previous * 36u) != 0 && (PageFlags[previous] & 1) != 0)
                {
                    *UncheckedCount = *UncheckedCount + 1u;
                    PageFlags[previous] &= 254;
                }

                uint next = *(uint*)(data + 16);
                if (next != 0u && next < PagesCount &&
                    *(ushort*)((byte*)PageHeaders + next * 36u) != 0 && (PageFlags[next] & 1) != 0)
                {
                    *UncheckedCount = *UncheckedCount + 1u;
                    PageFlags[next] &= 254;
                }

                uint itemCount = (uint)*(int*)((byte*)Self + 52) >> 2;
                uint* item = (uint*)(data + 32);
                while (itemCount > 0u)
                {
                    uint page = *item;
                    if (page != 0u && page < PagesCount &&
                        *(ushort*)((byte*)PageHeaders + page * 36u) != 0 && (PageFlags[page] & 1) != 0)
                    {
                        *UncheckedCount = *UncheckedCount + 1u;
                        PageFlags[page] &= 254;
                    }

                    item++;
                    itemCount -= 1u;
                }
            }
        }
    }

    /// <summary>
    /// Writes PageData as a log page. A zero *LogPageNumber goes to TStorageInternalAllocPage with
    /// LogPageNumber passed along; a nonzero one overwrites that page through
    /// TStorageWriteFilePage. Without a WorkPageData, a page-sized scratch buffer is allocated for
    /// the call and freed before returning, and -19 is returned if that allocation fails.
    /// </summary>
    internal static unsafe int TStorageWriteLogPage(StorageStruct* Self, NormalPageHeaderStruct* PageData,
        NormalPageHeaderStruct* WorkPageData, uint* LogPageNumber)
    {
        NormalPageHeaderStruct* buffer;
        int result;
        if (WorkPageData == null)
        {
            buffer = (NormalPageHeaderStruct*)malloc(*(uint*)((byte*)Self + 48));
            if (buffer == null)
            {
                return -19;
            }

            WorkPageData = buffer;
        }
        else
        {
            buffer = null;
        }

        ushort pageType = *(ushort*)PageData;
        *(ushort*)((byte*)PageData + 2) = pageType;
        uint logPage = *LogPageNumber;
        if (logPage == 0u)
        {
            result = TStorageInternalAllocPage(Self, pageType, LogPageNumber, PageData, WorkPageData, true);
        }
        else
        {
            result = TStorageWriteFilePage(Self, PageData, logPage);
        }

        if (buffer != null)
        {
            free(buffer);
        }

        return result;
    }

    /// <summary>
    /// While the count at +576 is zero and the word at +60 is -1, index pages are loaded and the
    /// count is checked again. Once the count is positive, TStorageFindFirstEmptyPage decides. If
    /// +60 is no longer -1 and the count is still zero, the result is 0 with *PageNumber 0, which
    /// means no page was found.
    /// </summary>
    internal static unsafe int TStorageFindEmptyPage(StorageStruct* Self, uint* PageNumber,
        NormalPageHeaderStruct* PageData)
    {
        int result = 0;
        *PageNumber = 0u;
        uint* emptyPagesCount = (uint*)((byte*)Self + 576);
        do
        {
            if (*emptyPagesCount > 0u)
            {
                return TStorageFindFirstEmptyPage(Self, PageNumber);
            }

            if (*(int*)((byte*)Self + 60) != -1)
            {
                break;
            }

            result = TStorageRetriveIndexPages(Self, false, 0);
        } while (result == 0);

        return result;
    }

    /// <summary>
    /// Index pages are loaded only while the word at +60 is still -1; later calls return 0 at once.
    /// </summary>
    internal static unsafe int TStorageRetriveFirstUsedPagesCount(StorageStruct* Self)
    {
        int result = 0;
        if (*(int*)((byte*)Self + 60) == -1)
        {
            result = TStorageRetriveIndexPages(Self, true, 0);
        }

        return result;
    }

    /// <summary>
    /// Under the storage mutex at +564, unloads pages from the head of the cache list while the
    /// loaded count at +680 exceeds the limit at +676. The list runs between a head sentinel at
    /// +596, whose next pointer is at +616, and a tail sentinel at +636. Pages link prev at +16 and
    /// next at +20, and flag 128 at +36 marks membership. The byte at +684 stops a nested call from
    /// trimming again while a trim is running.
    /// </summary>
    internal static unsafe int TStoragePageDataLoaded(StorageStruct* Self)
    {
        int result = 0;
        GCHandle lockHandle = (GCHandle)(IntPtr)(*(int*)((byte*)Self + 564));
        (lockHandle.Target as Mutex).WaitOne();
        if (*((byte*)Self + 684) == 0)
        {
            *((byte*)Self + 684) = 1;
            while (*(int*)((byte*)Self + 680) > *(int*)((byte*)Self + 676))
            {
                PageHolderStruct* page = *(PageHolderStruct**)((byte*)Self + 616);
                // Reaching the tail sentinel means the list is empty, so the trim stops even if
                // the count is still over the limit.
                if ((byte*)page == (byte*)Self + 636)
                {
                    break;
                }

                PageHolderStruct* next = *(PageHolderStruct**)((byte*)page + 20);
                *(void**)((byte*)next + 16) = (byte*)Self + 596;
                *(PageHolderStruct**)((byte*)Self + 616) = next;
                *(void**)((byte*)page + 16) = null;
                *(void**)((byte*)page + 20) = null;
                *(ushort*)((byte*)page + 36) = (ushort)(*(ushort*)((byte*)page + 36) & 65407);
                // The page is unlinked and unflagged before unloading. If unloading fails, it is
                // put back at the head with its flag, and the trim stops with that error.
                result = TStorageUnloadPageData(Self, page, true);
                if (result != 0)
                {
                    *(PageHolderStruct**)((byte*)next + 16) = page;
                    *(void**)((byte*)page + 16) = (byte*)Self + 596;
                    *(PageHolderStruct**)((byte*)page + 20) = next;
                    *(PageHolderStruct**)((byte*)Self + 616) = page;
                    *(ushort*)((byte*)page + 36) = (ushort)(*(ushort*)((byte*)page + 36) | 128);
                    break;
                }
            }

            *((byte*)Self + 684) = 0;
        }

        GCHandle unlockHandle = (GCHandle)(IntPtr)(*(int*)((byte*)Self + 564));
        (unlockHandle.Target as Mutex).ReleaseMutex();
        return result;
    }

    /// <summary>
    /// A page not yet flagged 128 is appended before the tail sentinel at +636, whose prev pointer
    /// is at +652, and the cache is trimmed if the loaded count is over the limit. A page already
    /// in the list keeps its place.
    /// </summary>
    internal static unsafe void TStorageAddPageToCache(StorageStruct* Self, PageHolderStruct* Page)
    {
        if ((*(ushort*)((byte*)Page + 36) & 128) == 0)
        {
            PageHolderStruct* last = *(PageHolderStruct**)((byte*)Self + 652);
            *(PageHolderStruct**)((byte*)Page + 16) = last;
            *(void**)((byte*)Page + 20) = (byte*)Self + 636;
            *(PageHolderStruct**)((byte*)Self + 652) = Page;
            *(PageHolderStruct**)((byte*)last + 20) = Page;
            *(ushort*)((byte*)Page + 36) = (ushort)(*(ushort*)((byte*)Page + 36) | 128);
            if (*(int*)((byte*)Self + 680) > *(int*)((byte*)Self + 676))
            {
                TStoragePageDataLoaded(Self);
            }
        }
    }

    /// <summary>
    /// Unloads every page it can by setting the limit at +676 to 0 for one trim and then restoring
    /// it. The storage mutex is taken here and again inside TStoragePageDataLoaded, which works
    /// because the owning thread can re-enter it. Holding it also keeps other threads from seeing
    /// the zero limit.
    /// </summary>
    internal static unsafe int TStorageEmptyCache(StorageStruct* Self)
    {
        GCHandle lockHandle = (GCHandle)(IntPtr)(*(int*)((byte*)Self + 564));
        (lockHandle.Target as Mutex).WaitOne();
        int cacheLimit = *(int*)((byte*)Self + 676);
        *(int*)((byte*)Self + 676) = 0;
        int result = TStoragePageDataLoaded(Self);
        *(int*)((byte*)Self + 676) = cacheLimit;
        GCHandle unlockHandle = (GCHandle)(IntPtr)(*(int*)((byte*)Self + 564));
        (unlockHandle.Target as Mutex).ReleaseMutex();
        return result;
    }

    /// <summary>
    /// Returns -17 when the byte at offset 5, the value StorageIsReadOnly reports, is set.
    /// Otherwise it only ORs 66 into the page flags at +36.
    /// </summary>
    internal static unsafe int TStorageWritePage(StorageStruct* Self, PageHolderStruct* Page,
        TransactionStruct* Transaction)
    {
        int result = 0;
        if (*((byte*)Self + 5) != 0)
        {
            result = -17;
        }
        else
        {
            *(ushort*)((byte*)Page + 36) = (ushort)(*(ushort*)((byte*)Page + 36) | 66);
        }

        return result;
    }

    internal static unsafe void TStorageReturnPage(StorageStruct* Self, PageHolderStruct* Page, int* Result)
    {
        TStorageInternalReturnPage(Self, Page, Result, true, true);
    }

    /// <summary>
    /// Drops one reference from Object and from each ancestor along the parent pointer at +28,
    /// putting each on the unused list. TStorageAddObjectToCache releases each object's mutex, so
    /// every object is locked first. When UnLock is true, the caller already holds the first
    /// object's lock and it is not taken again.
    /// </summary>
    internal static unsafe void TStorageReturnObject(StorageStruct* Self, StorageObjectStruct* Object,
        [MarshalAs(UnmanagedType.U1)] bool UnLock)
    {
        StorageObjectStruct* first = Object;
        while (Object != null)
        {
            // The parent pointer is read while the child is still referenced and locked, before
            // the child goes to the unused list.
            StorageObjectStruct* parent = *(StorageObjectStruct**)((byte*)Object + 28);
            if (!UnLock || Object != first)
            {
                GCHandle handle = (GCHandle)(IntPtr)(*(int*)((byte*)Object + 36));
                (handle.Target as Mutex).WaitOne();
            }

            InterlockedDecrement((int*)((byte*)Object + 40));
            TStorageAddObjectToCache(*(StorageStruct**)Object, Object);
            Object = parent;
        }
    }

    /// <summary>
    /// Under the storage mutex at +120, appends the object to the unused list when its reference
    /// count at +40 is 0, the transaction slot at +48 is empty and flag 512 at +4 is clear. The
    /// list sentinel is at +312 with its prev pointer at +320, and objects link prev at +8 and next
    /// at +12. Both the storage mutex and the object's own mutex at +36 are always released, so the
    /// caller must hold the object's lock.
    /// </summary>
    internal static unsafe void TStorageAddObjectToCache(StorageStruct* Self, StorageObjectStruct* Object)
    {
        GCHandle cacheLock = (GCHandle)(IntPtr)(*(int*)((byte*)Self + 120));
        (cacheLock.Target as Mutex).WaitOne();
        if (*(int*)((byte*)Object + 40) == 0 && *(int*)((byte*)Object + 48) == 0 &&
            (*(int*)((byte*)Object + 4) & 512) == 0)
        {
            StorageObjectStruct* last = *(StorageObjectStruct**)((byte*)Self + 320);
            *(StorageObjectStruct**)((byte*)Object + 8) = last;
            *(void**)((byte*)Object + 12) = (byte*)Self + 312;
            *(StorageObjectStruct**)((byte*)Self + 320) = Object;
            *(StorageObjectStruct**)((byte*)last + 12) = Object;
            *(int*)((byte*)Object + 4) = *(int*)((byte*)Object + 4) | 512;
        }

        GCHandle cacheUnlock = (GCHandle)(IntPtr)(*(int*)((byte*)Self + 120));
        (cacheUnlock.Target as Mutex).ReleaseMutex();
        GCHandle objectUnlock = (GCHandle)(IntPtr)(*(int*)((byte*)Object + 36));
        (objectUnlock.Target as Mutex).ReleaseMutex();
    }

    /// <summary>
    /// Needs the byte at offset 4 to be set, otherwise it returns -15; the lookup itself is done by
    /// TStorageInternalGetObject.
    /// </summary>
    internal static unsafe int TStorageGetObject(StorageStruct* Self, char* FileName, StorageObjectStruct** Object,
        [MarshalAs(UnmanagedType.U1)] bool FollowLastLink, TransactionStruct* Transaction)
    {
        int result;
        if (*((byte*)Self + 4) == 0)
        {
            result = -15;
        }
        else
        {
            result = TStorageInternalGetObject(Self, FileName, Object, 0, 0, false, FollowLastLink, Transaction);
        }

        return result;
    }

    /// <summary>
    /// Ends a search. It returns the enumerator's current object, locking it and its ancestors
    /// first because false is passed, destroys the enumerator, and frees the mask at +4 and the
    /// directory at +8. Each pointer is nulled after release, so a second call frees nothing twice,
    /// and the result is always 0.
    /// </summary>
    internal static unsafe int TStorageFindClose(StorageStruct* Self, StorageSearchStruct* Search)
    {
        StorageEnumeratorStruct* enumerator = *(StorageEnumeratorStruct**)Search;
        if (enumerator != null)
        {
            StorageObjectStruct* current = *(StorageObjectStruct**)((byte*)enumerator + 8);
            if (current != null)
            {
                TStorageReturnObject(*(StorageStruct**)enumerator, current, false);
                *(void**)((byte*)enumerator + 8) = null;
            }

            TStorageEnumeratorDestroy(enumerator);
        }

        *(void**)Search = null;
        void* mask = *(void**)((byte*)Search + 4);
        if (mask != null)
        {
            free(mask);
            *(void**)((byte*)Search + 4) = null;
        }

        void* directory = *(void**)((byte*)Search + 8);
        if (directory != null)
        {
            free(directory);
            *(void**)((byte*)Search + 8) = null;
        }

        return 0;
    }

    /// <summary>
    /// Orders by the 32-bit value at +4 first and breaks ties with the value at +0.
    /// </summary>
    internal static unsafe int TChangeNotificationsListCompareItems(void* Item1, void* Item2)
    {
        uint first = *(uint*)((byte*)Item1 + 4);
        uint second = *(uint*)((byte*)Item2 + 4);
        uint firstId = *(uint*)Item1;
        uint secondId = *(uint*)Item2;
        if (first < second)
        {
            return -1;
        }

        if (first > second)
        {
            return 1;
        }

        if (firstId < secondId)
        {
            return -1;
        }

        return firstId > secondId ? 1 : 0;
    }

    /// <summary>
    /// Frees a change record and what it owns: the list at +40 (emptied, its array freed, then the
    /// list itself) and the names at +16 and +20.
    /// </summary>
    internal static unsafe void TStorageFreeChange(StorageChangeStruct* Change)
    {
        ListStruct* list = *(ListStruct**)((byte*)Change + 40);
        if (list != null)
        {
            TListSetCount(list, 0);
            if (0 != *(int*)((byte*)list + 8))
            {
                free(*(void**)list);
                *(void**)list = null;
                *(int*)((byte*)list + 8) = 0;
            }

            free(list);
        }

        void* oldName = *(void**)((byte*)Change + 16);
        if (oldName != null)
        {
            free(oldName);
        }

        void* newName = *(void**)((byte*)Change + 20);
        if (newName != null)
        {
            free(newName);
        }

        free(Change);
    }

    /// <summary>
    /// Tag ids 1, 2 and 5 count as detachable; every other id does not.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TStorageIsTagDetachable(ushort TagID)
    {
        return TagID == 1 || TagID == 2 || TagID == 5;
    }

    /// <summary>
    /// Orders named tags by the 16-bit id at +4.
    /// </summary>
    internal static unsafe int TNamedTagsListCompareItems(void* Item1, void* Item2)
    {
        ushort first = *(ushort*)((byte*)Item1 + 4);
        ushort second = *(ushort*)((byte*)Item2 + 4);
        if (first < second)
        {
            return -1;
        }

        return first > second ? 1 : 0;
    }

    /// <summary>
    /// Under the transaction's mutex at +12, detaches the object. It clears the slot at +48, frees
    /// the block at +16, and frees the backup at +20 together with the data its first field points
    /// to. The object's first occurrence in the list at +16 of the transaction is removed by the
    /// same shift TListDelete uses. An object not found in the list is only detached.
    /// </summary>
    internal static unsafe void TTransactionDeleteObject(TransactionStruct* Self, StorageObjectStruct* Object)
    {
        GCHandle lockHandle = (GCHandle)(IntPtr)(*(int*)((byte*)Self + 12));
        (lockHandle.Target as Mutex).WaitOne();
        *(int*)((byte*)Object + 48) = 0;
        void* changes = *(void**)((byte*)Object + 16);
        if (changes != null)
        {
            free(changes);
            *(void**)((byte*)Object + 16) = null;
        }

        void* backup = *(void**)((byte*)Object + 20);
        if (backup != null)
        {
            void* backupData = *(void**)backup;
            if (backupData != null)
            {
                free(backupData);
            }

            free(backup);
            *(void**)((byte*)Object + 20) = null;
        }

        int index = TListIndexOf(*(ListStruct**)((byte*)Self + 16), Object);
        if (index >= 0)
        {
            ListStruct* list = *(ListStruct**)((byte*)Self + 16);
            *(int*)((byte*)list + 4) = *(int*)((byte*)list + 4) - 1;
            int count = *(int*)((byte*)list + 4);
            if (index < count)
            {
                byte* item = *(byte**)list + index * 4;
                memmove(item, item + 4, (uint)(count - index << 2));
            }
        }

        GCHandle unlockHandle = (GCHandle)(IntPtr)(*(int*)((byte*)Self + 12));
        (unlockHandle.Target as Mutex).ReleaseMutex();
    }

    /// <summary>
    /// The six comparison operators share Compare and differ only in the two int arguments: EQ (0,
    /// 0), NE (-1, 1), GT (1, 1), LT (-1, -1), GE (1, 0) and LE (-1, 0).
    /// </summary>
    internal static unsafe int _opEQCalc(ExprNodeStruct** Operands, ExprValueStruct* Result, ExprNodeStruct* Node)
    {
        return Compare(Operands, Result, 0, 0);
    }

    internal static unsafe int _opNECalc(ExprNodeStruct** Operands, ExprValueStruct* Result, ExprNodeStruct* Node)
    {
        return Compare(Operands, Result, -1, 1);
    }

    internal static unsafe int _opGTCalc(ExprNodeStruct** Operands, ExprValueStruct* Result, ExprNodeStruct* Node)
    {
        return Compare(Operands, Result, 1, 1);
    }

    internal static unsafe int _opLTCalc(ExprNodeStruct** Operands, ExprValueStruct* Result, ExprNodeStruct* Node)
    {
        return Compare(Operands, Result, -1, -1);
    }

    internal static unsafe int _opGECalc(ExprNodeStruct** Operands, ExprValueStruct* Result, ExprNodeStruct* Node)
    {
        return Compare(Operands, Result, 1, 0);
    }

    internal static unsafe int _opLECalc(ExprNodeStruct** Operands, ExprValueStruct* ResuLE, ExprNodeStruct* Node)
    {
        return Compare(Operands, ResuLE, -1, 0);
    }

    /// <summary>
    /// Rewrites a LIKE pattern in place: each EscapeChar becomes U+FFFF and the character after it
    /// is skipped, so LikeCalc compares that character literally even if it is % or _. With escape
    /// '!', "50!%" becomes "50", U+FFFF, "%". An escape as the last character returns -24, and the
    /// pattern must be writable.
    /// </summary>
    internal static unsafe int LikePreparePattern(char* Pattern,
        [MarshalAs(UnmanagedType.U2)] char EscapeChar)
    {
        int result = 0;
        while (*Pattern != '\0')
        {
            if (*Pattern == EscapeChar)
            {
                *(short*)Pattern = -1;
                Pattern++;
                if (*Pattern == '\0')
                {
                    result = -24;
                    break;
                }
            }

            Pattern++;
        }

        return result;
    }

    /// <summary>
    /// Matches String against a pattern prepared by LikePreparePattern. % matches any run, _
    /// matches one character, U+FFFF makes the next character literal, and comparison is exact by
    /// code unit. It remembers the last % and how many characters its following _ consumed; on a
    /// mismatch it restarts at that % with the string stepped back by that count. Without an
    /// earlier %, a mismatch returns false. At the end of the string, only % may remain in the
    /// pattern.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool LikeCalc(char* String, char* Pattern)
    {
        bool matched = true;
        char* str = String;
        char* pattern = Pattern;
        char* wildcard = null;
        int skipped = 0;
        do
        {
            if (*str == '\0')
            {
                if (matched)
                {
                    while (*pattern == '%')
                    {
                        pattern++;
                    }

                    matched = *pattern == '\0';
                }

                return matched;
            }

            char current = *pattern;
            if (current == '%')
            {
                wildcard = pattern;
                skipped = 0;
                pattern++;
                // After %, each consecutive _ consumes one string character, counted in skipped,
                // and repeated % are passed over.
                while (true)
                {
                    current = *pattern;
                    if (current == '_')
                    {
                        pattern++;
                        str++;
                        skipped++;
                        if (*str == '\0')
                        {
                            break;
                        }
                    }
                    else if (current == '%')
                    {
                        pattern++;
                    }
                    else
                    {
                        break;
                    }
                }

                // The string then moves to the next occurrence of the pattern's next character. If
                // there is none, the string runs to its end and the end-of-string test decides.
                while (*str != '\0')
                {
                    if (*pattern != '\0' && wcsncmp(pattern, str, 1u) == 0)
                    {
                        break;
                    }

                    str++;
                }
            }
            else if (current == '_')
            {
                pattern++;
                str++;
            }
            else
            {
                // The escape marker is stepped over so the character after it is compared as is.
                if (current == '\uffff')
                {
                    pattern++;
                }

                matched = *pattern != '\0' && wcsncmp(pattern, str, 1u) == 0;
                if (matched)
                {
                    pattern++;
                    str++;
                }
                else
                {
                    matched = wildcard != null;
                    if (!matched)
                    {
                        return false;
                    }

                    pattern = wildcard;
                    str -= skipped;
                }
            }
        } while (matched);

        return matched;
    }

    /// <summary>
    /// LIKE and NOT LIKE share BaseLikeCalc and differ only in the flag; IS and IS NOT share
    /// BaseIsCalc in the same way.
    /// </summary>
    internal static unsafe int _opLikeCalc(ExprNodeStruct** Operands, ExprValueStruct* Result, ExprNodeStruct* Node)
    {
        return BaseLikeCalc(Operands, Result, true);
    }

    internal static unsafe int _opNotLikeCalc(ExprNodeStruct** Operands, ExprValueStruct* Result,
        ExprNodeStruct* Node)
    {
        return BaseLikeCalc(Operands, Result, false);
    }

    internal static unsafe int _opIsCalc(ExprNodeStruct** Operands, ExprValueStruct* Result, ExprNodeStruct* Node)
    {
        return BaseIsCalc(Operands, Result, true);
    }

    internal static unsafe int _opIsNotCalc(ExprNodeStruct** Operands, ExprValueStruct* Result, ExprNodeStruct* Node)
    {
        return BaseIsCalc(Operands, Result, false);
    }

    /// <summary>
    /// The first operand is converted to a date-time in place, then its value, stored 16 bytes into
    /// the node, is copied to Result.
    /// </summary>
    internal static unsafe int _opDateCalc(ExprNodeStruct** Operands, ExprValueStruct* Result, ExprNodeStruct* Node)
    {
        int result = ConvertToDateTime(*Operands);
        if (result == 0)
        {
            TExprValueAssign(Result, (ExprValueStruct*)((byte*)*Operands + 16));
        }

        return result;
    }

    /// <summary>
    /// A constant node needs no evaluation, so the call succeeds and changes nothing.
    /// </summary>
    internal static unsafe int TConstantNodeCalcValue(void* EvaluationContext, ExprNodeStruct* Node)
    {
        return 0;
    }

    /// <summary>
    /// Runs Compare with the LE arguments (-1, 0) into the node's own value at +16. The byte at
    /// +24, inside that value, then selects which operand is copied over it: the first operand when
    /// nonzero, otherwise the second from the operand slot at +48.
    /// </summary>
    internal static unsafe int _MinCalcValue(void* EvaluationContext, ExprNodeStruct* Node)
    {
        ExprValueStruct* value = (ExprValueStruct*)((byte*)Node + 16);
        ExprNodeStruct** operands = (ExprNodeStruct**)((byte*)Node + 44);
        int result = Compare(operands, value, -1, 0);
        if (result == 0)
        {
            if (*((byte*)Node + 24) != 0)
            {
                result = TExprValueAssign(value, (ExprValueStruct*)((byte*)*operands + 16));
            }
            else
            {
                result = TExprValueAssign(value, (ExprValueStruct*)(*(byte**)((byte*)Node + 48) + 16));
            }
        }

        return result;
    }

    /// <summary>
    /// Same as _MinCalcValue but with the GE arguments (1, 0), so the larger operand is kept.
    /// </summary>
    internal static unsafe int _MaxCalcValue(void* EvaluationContext, ExprNodeStruct* Node)
    {
        ExprValueStruct* value = (ExprValueStruct*)((byte*)Node + 16);
        ExprNodeStruct** operands = (ExprNodeStruct**)((byte*)Node + 44);
        int result = Compare(operands, value, 1, 0);
        if (result == 0)
        {
            if (*((byte*)Node + 24) != 0)
            {
                result = TExprValueAssign(value, (ExprValueStruct*)((byte*)*operands + 16));
            }
            else
            {
                result = TExprValueAssign(value, (ExprValueStruct*)(*(byte**)((byte*)Node + 48) + 16));
            }
        }

        return result;
    }

    /// <summary>
    /// Walks the literal chain, reading each next pointer at +24 before any free. The name at +4 is
    /// freed when flag value 1 at +2 is set, and the literal itself when flag value 2 is set. The
    /// list record is freed last.
    /// </summary>
    internal static unsafe void TExprLiteralsDestroy(ExprLiteralsStruct* Self)
    {
        ExprLiteralStruct* literal = *(ExprLiteralStruct**)Self;
        while (literal != null)
        {
            ExprLiteralStruct* next = *(ExprLiteralStruct**)((byte*)literal + 24);
            if ((*(ushort*)((byte*)literal + 2) & 1) != 0)
            {
                free(*(void**)((byte*)literal + 4));
            }

            if ((*(ushort*)((byte*)literal + 2) & 2) != 0)
            {
                free(literal);
            }

            literal = next;
        }

        free(Self);
    }

    /// <summary>
    /// Removes the first literal whose name matches Name ignoring case and relinks the chain. When
    /// the last literal goes, the tail pointer at +4 moves back to the previous one, or null if the
    /// chain is now empty. The ownership flags decide what is freed, and -24 means no name matched.
    /// </summary>
    internal static unsafe int TExprLiteralsDelete(ExprLiteralsStruct* Self, char* Name)
    {
        ExprLiteralStruct* previous = null;
        ExprLiteralStruct* literal = *(ExprLiteralStruct**)Self;
        while (literal != null)
        {
            if (_wcsicmp(*(char**)((byte*)literal + 4), Name) == 0)
            {
                ExprLiteralStruct** next = (ExprLiteralStruct**)((byte*)literal + 24);
                if (previous != null)
                {
                    *(ExprLiteralStruct**)((byte*)previous + 24) = *next;
                }
                else
                {
                    *(ExprLiteralStruct**)Self = *next;
                }

                if (*next == null)
                {
                    *(ExprLiteralStruct**)((byte*)Self + 4) = previous;
                }

                ushort flags = *(ushort*)((byte*)literal + 2);
                if ((flags & 1) != 0)
                {
                    free(*(void**)((byte*)literal + 4));
                }

                if ((flags & 2) != 0)
                {
                    free(literal);
                }

                return 0;
            }

            previous = literal;
            literal = *(ExprLiteralStruct**)((byte*)literal + 24);
        }

        return -24;
    }

    /// <summary>
    /// Creates an operation node and folds it into the parse context. With First, the node takes
    /// the operator at +20 and the root at +8 and becomes the new root; the pending values at +16
    /// and +24 then move to +12 and +20, and their slots are zeroed. Otherwise the node takes the
    /// operator at +24 and the operand slot at +12, and replaces that slot. Either way the counter
    /// at +28 drops by one. A failed creation returns -19 and leaves the context unchanged.
    /// </summary>
    internal static unsafe int ConstructOperation(ExprEvaluatorStruct* Evaluator, ParsingContextStruct* Context,
        uint Position, [MarshalAs(UnmanagedType.U1)] bool First)
    {
        byte* context = (byte*)Context;
        ExprNodeStruct* node;
        if (First)
        {
            node = (ExprNodeStruct*)TOperationNodeCreate(Evaluator, Position, *(int*)(context + 20),
                (ExprNodeStruct**)(context + 8));
            if (node == null)
            {
                return -19;
            }

            *(ExprNodeStruct**)(context + 8) = node;
            *(int*)(context + 12) = *(int*)(context + 16);
            *(int*)(context + 16) = 0;
            *(int*)(context + 20) = *(int*)(context + 24);
            *(int*)(context + 24) = 0;
        }
        else
        {
            ExprNodeStruct** right = (ExprNodeStruct**)(context + 12);
            node = (ExprNodeStruct*)TOperationNodeCreate(Evaluator, Position, *(int*)(context + 24), right);
            if (node == null)
            {
                return -19;
            }

            *right = node;
            *(int*)(context + 16) = 0;
            *(int*)(context + 24) = 0;
        }

        *(int*)(context + 28) = *(int*)(context + 28) - 1;
        return 0;
    }

    /// <summary>
    /// Checks a file through a temporary storage record that is destroyed before returning; -19
    /// means the record could not be created.
    /// </summary>
    internal static unsafe int StorageIsValidStorage(char* FileName)
    {
        int result;
        StorageStruct* storage = TStorageCreate();
        if (storage == null)
        {
            result = -19;
        }
        else
        {
            result = TStorageIsValidStorage(storage, FileName, false, 0u, 0, 0, 0, 0, 0u);
            TStorageDestroy(storage);
        }

        return result;
    }

    /// <summary>
    /// Creates a storage file and returns its handle in *Storage. Transactions or a logo are
    /// refused with -33 when KeyFlags is 1. The separator, transaction and access-time options are
    /// written only while the byte at offset 4 is 0, then TStorageCreateNew builds the file. On any
    /// failure the record is destroyed and *Storage is set to null, so callers get either a handle
    /// or null.
    /// </summary>
    internal static unsafe int StorageCreate(char* FileName, [MarshalAs(UnmanagedType.U1)] bool Overwrite,
        uint PageSize, char* Logo, void** Storage, [MarshalAs(UnmanagedType.U2)] char PathSeparator,
        [MarshalAs(UnmanagedType.U1)] bool UseTransactions, [MarshalAs(UnmanagedType.U1)] bool UseAccessTime)
    {
        if (UseTransactions || Logo != null)
        {
            if (KeyFlags == 1u)
            {
                return -33;
            }
        }

        int result;
        StorageStruct* storage = TStorageCreate();
        *Storage = storage;
        if (storage == null)
        {
            result = -19;
        }
        else
        {
            // GetFileLogName derives the log name from FileName; it is freed right after
            // TStorageCreateNew returns, and a null name is reported as -19.
            char* logName = GetFileLogName(FileName);
            if (logName != null)
            {
                byte* current = (byte*)*Storage;
                if (0 == *(current + 4))
                {
                    *(char*)(current + 10) = PathSeparator;
                }

                current = (byte*)*Storage;
                if (0 == *(current + 4))
                {
                    *(bool*)(current + 7) = UseTransactions;
                }

                current = (byte*)*Storage;
                if (0 == *(current + 4))
                {
                    *(bool*)(current + 8) = UseAccessTime;
                }

                result = TStorageCreateNew((StorageStruct*)*Storage, FileName, logName, false, Overwrite, PageSize,
                    Logo);
                free(logName);
            }
            else
            {
                result = -19;
            }

            if (result != 0)
            {
                TStorageDestroy((StorageStruct*)*Storage);
                *Storage = null;
            }
        }

        return result;
    }

    /// <summary>
    /// Same setup as StorageCreate, but it opens an existing file through TStorageOpen, and only
    /// transactions trigger the KeyFlags refusal.
    /// </summary>
    internal static unsafe int StorageOpenReadOnly(char* FileName, void** Storage,
        [MarshalAs(UnmanagedType.U2)] char PathSeparator, [MarshalAs(UnmanagedType.U1)] bool UseTransactions,
        [MarshalAs(UnmanagedType.U1)] bool UseAccessTime)
    {
        if (UseTransactions && KeyFlags == 1u)
        {
            return -33;
        }

        int result;
        StorageStruct* storage = TStorageCreate();
        *Storage = storage;
        if (storage == null)
        {
            result = -19;
        }
        else
        {
            byte* current = (byte*)storage;
            if (0 == *(current + 4))
            {
                *(char*)(current + 10) = PathSeparator;
            }

            current = (byte*)*Storage;
            if (0 == *(current + 4))
            {
                *(bool*)(current + 7) = UseTransactions;
            }

            current = (byte*)*Storage;
            if (0 == *(current + 4))
            {
                *(bool*)(current + 8) = UseAccessTime;
            }

            result = TStorageOpen((StorageStruct*)*Storage, FileName, 0, false, true, 0u);
            if (result != 0)
            {
                TStorageDestroy((StorageStruct*)*Storage);
                *Storage = null;
            }
        }

        return result;
    }

    /// <summary>
    /// Closes and then destroys the record even when closing fails, returning the close result; the
    /// handle must not be used afterwards.
    /// </summary>
    internal static unsafe int StorageClose(void* Storage)
    {
        if (Storage == null)
        {
            return -24;
        }

        int result = TStorageClose((StorageStruct*)Storage);
        TStorageDestroy((StorageStruct*)Storage);
        return result;
    }

    /// <summary>
    /// The Storage* wrappers from here on return -24 for a null handle and otherwise forward to the
    /// matching TStorage* routine, some of them with fixed extra arguments.
    /// </summary>
    internal static unsafe int StorageSetPassword(void* Storage, char* Password, uint PasswordLen)
    {
        if (Storage == null)
        {
            return -24;
        }

        return TStorageSetPassword((StorageStruct*)Storage, Password, PasswordLen);
    }

    internal static unsafe int StorageCheckPassword(void* Storage, char* Password, uint PasswordLen, bool* Valid,
        uint* ActualEncryption)
    {
        if (Storage == null)
        {
            return -24;
        }

        return TStorageCheckPassword((StorageStruct*)Storage, Password, PasswordLen, Valid, ActualEncryption, 0);
    }

    internal static unsafe int StorageSetEncryption(void* Storage, uint Encryption, char* OldPassword,
        uint OldPasswordLen, char* NewPassword, uint NewPasswordLen)
    {
        if (Storage == null)
        {
            return -24;
        }

        return TStorageSetEncryption((StorageStruct*)Storage, Encryption, OldPassword, OldPasswordLen, NewPassword,
            NewPasswordLen, 0u, 0);
    }

    /// <summary>
    /// Copies the byte at offset 5 to *ReadOnly only when the byte at offset 4 is set; otherwise it
    /// returns -15 and *ReadOnly is left untouched.
    /// </summary>
    internal static unsafe int StorageIsReadOnly(void* Storage, bool* ReadOnly)
    {
        if (Storage == null)
        {
            return -24;
        }

        int result = 0;
        if (0 == *((byte*)Storage + 4))
        {
            result = -15;
        }
        else
        {
            *(byte*)ReadOnly = *((byte*)Storage + 5);
        }

        return result;
    }

    internal static unsafe int StorageGetSizes(void* Storage, bool* FixedSize, ulong* TotalSize, ulong* FreeSpace)
    {
        if (Storage == null)
        {
            return -24;
        }

        return TStorageGetSizes((StorageStruct*)Storage, FixedSize, TotalSize, FreeSpace);
    }

    internal static unsafe int StorageSetMaxPageCount(void* Storage, uint PagesCount)
    {
        if (Storage == null)
        {
            return -24;
        }

        return TStorageSetMaxPageCount((StorageStruct*)Storage, PagesCount);
    }

    /// <summary>
    /// The flag is stored directly at offset 12, whatever state the storage is in.
    /// </summary>
    internal static unsafe int StorageSetCaseSensitive(void* Storage, [MarshalAs(UnmanagedType.U1)] bool Value)
    {
        if (Storage == null)
        {
            return -24;
        }

        *(bool*)((byte*)Storage + 12) = Value;
        return 0;
    }

    /// <summary>
    /// Percent is stored at offset 44 as given, with no range check.
    /// </summary>
    internal static unsafe int StorageSetAutoCompact(void* Storage, uint Percent)
    {
        if (Storage == null)
        {
            return -24;
        }

        *(int*)((byte*)Storage + 44) = (int)Percent;
        return 0;
    }

    /// <summary>
    /// Zero is rejected with -24. Only the low 16 bits are kept at offset 704, which
    /// StorageCreateFile passes on as the pages-per-cluster value.
    /// </summary>
    internal static unsafe int StorageSetBuffering(void* Storage, uint PagesPerCluster)
    {
        if (Storage == null)
        {
            return -24;
        }

        if (PagesPerCluster == 0u)
        {
            return -24;
        }

        *(short*)((byte*)Storage + 704) = (short)PagesPerCluster;
        return 0;
    }

    internal static unsafe int StorageFileExists(void* Storage, char* FileName, bool* Exists)
    {
        if (Storage == null)
        {
            return -24;
        }

        return TStorageFileExistsEx((StorageStruct*)Storage, FileName, false, Exists);
    }

    internal static unsafe int StorageCreateDirectory(void* Storage, char* Directory)
    {
        if (Storage == null)
        {
            return -24;
        }

        return TStorageCreateDirectory((StorageStruct*)Storage, Directory);
    }

    /// <summary>
    /// Directories and files are both removed through TStorageDeleteObject.
    /// </summary>
    internal static unsafe int StorageDeleteDirectory(void* Storage, char* Directory)
    {
        if (Storage == null)
        {
            return -24;
        }

        return TStorageDeleteObject((StorageStruct*)Storage, Directory);
    }

    internal static unsafe int StorageIsDirectoryEmpty(void* Storage, char* Directory, bool* Empty)
    {
        if (Storage == null)
        {
            return -24;
        }

        return TStorageIsDirectoryEmpty((StorageStruct*)Storage, Directory, Empty);
    }

    internal static unsafe int StorageGetFileEncryption(void* Storage, char* FileName, uint* Encryption)
    {
        if (Storage == null)
        {
            return -24;
        }

        return TStorageGetFileEncryption((StorageStruct*)Storage, FileName, Encryption);
    }

    /// <summary>
    /// The KeyFlags test comes before the handle test, so with KeyFlags 1 even a null handle yields
    /// -33 rather than -24.
    /// </summary>
    internal static unsafe int StorageSetFileEncryption(void* Storage, char* FileName, uint Encryption,
        char* OldPassword, uint OldPasswordLen, char* NewPassword, uint NewPasswordLen)
    {
        if (KeyFlags == 1u)
        {
            return -33;
        }

        if (Storage == null)
        {
            return -24;
        }

        return TStorageSetFileEncryption((StorageStruct*)Storage, FileName, Encryption, OldPassword, OldPasswordLen,
            NewPassword, NewPasswordLen);
    }

    internal static unsafe int StorageCheckFilePassword(void* Storage, char* FileName, uint Encryption,
        [MarshalAs(UnmanagedType.U1)] bool EncryptionUnknown, char* Password, uint PasswordLen, bool* Valid)
    {
        if (KeyFlags == 1u)
        {
            return -33;
        }

        if (Storage == null)
        {
            return -24;
        }

        return TStorageCheckFilePassword((StorageStruct*)Storage, FileName, Encryption, EncryptionUnknown, Password,
            PasswordLen, Valid);
    }

    internal static unsafe int StorageGetFileCompression(void* Storage, char* FileName, uint* Compression,
        uint* CompressionLevel, uint* PagesPerCluster)
    {
        if (Storage == null)
        {
            return -24;
        }

        return TStorageGetFileCompression((StorageStruct*)Storage, FileName, Compression, CompressionLevel,
            PagesPerCluster);
    }

    internal static unsafe int StorageSetFileCompression(void* Storage, char* FileName, uint Compression,
        uint CompressionLevel, uint PagesPerCluster, char* Password, uint PasswordLen)
    {
        if (KeyFlags == 1u)
        {
            return -33;
        }

        if (Storage == null)
        {
            return -24;
        }

        return TStorageSetFileCompression((StorageStruct*)Storage, FileName, Compression, CompressionLevel,
            (ushort)PagesPerCluster, Password, PasswordLen);
    }

    internal static unsafe int StorageGetFileAttributes(void* Storage, char* FileName, uint* Attributes)
    {
        if (Storage == null)
        {
            return -24;
        }

        return TStorageGetFileAttributes((StorageStruct*)Storage, FileName, Attributes);
    }

    /// <summary>
    /// Only attribute values with any of the upper 16 bits set are refused under KeyFlags 1;
    /// 0x00010000 is refused and 0x0000FFFF is not.
    /// </summary>
    internal static unsafe int StorageSetFileAttributes(void* Storage, char* FileName, uint Attributes)
    {
        if ((Attributes & 4294901760u) != 0u && KeyFlags == 1u)
        {
            return -33;
        }

        if (Storage == null)
        {
            return -24;
        }

        return TStorageSetFileAttributes((StorageStruct*)Storage, FileName, Attributes);
    }

    internal static unsafe int StorageLink(void* Storage, char* LinkName, char* DestinationName)
    {
        if (Storage == null)
        {
            return -24;
        }

        return TStorageLink((StorageStruct*)Storage, LinkName, DestinationName);
    }

    internal static unsafe int StorageGetLinkDestination(void* Storage, char* LinkName, char** DestinationName)
    {
        if (Storage == null)
        {
            return -24;
        }

        return TStorageGetLinkDestination((StorageStruct*)Storage, LinkName, DestinationName, 0, true);
    }

    /// <summary>
    /// Each time getter and setter pair shares one internal routine and selects the field by mask,
    /// 1 for creation, 2 for modification and 4 for last access, with null or 0.0 in the other
    /// slots.
    /// </summary>
    internal static unsafe int StorageGetFileCreationTime(void* Storage, char* FileName, double* Time)
    {
        if (Storage == null)
        {
            return -24;
        }

        return TStorageInternalGetFileTimes((StorageStruct*)Storage, FileName, Time, null, null, 1u);
    }

    internal static unsafe int StorageSetFileCreationTime(void* Storage, char* FileName, double NewTime)
    {
        if (Storage == null)
        {
            return -24;
        }

        return TStorageInternalSetFileTimes((StorageStruct*)Storage, FileName, NewTime, 0.0, 0.0, 1u);
    }

    internal static unsafe int StorageGetFileModificationTime(void* Storage, char* FileName, double* Time)
    {
        if (Storage == null)
        {
            return -24;
        }

        return TStorageInternalGetFileTimes((StorageStruct*)Storage, FileName, null, Time, null, 2u);
    }

    internal static unsafe int StorageSetFileModificationTime(void* Storage, char* FileName, double NewTime)
    {
        if (Storage == null)
        {
            return -24;
        }

        return TStorageInternalSetFileTimes((StorageStruct*)Storage, FileName, 0.0, NewTime, 0.0, 2u);
    }

    internal static unsafe int StorageGetFileLastAccessTime(void* Storage, char* FileName, double* Time)
    {
        if (Storage == null)
        {
            return -24;
        }

        return TStorageInternalGetFileTimes((StorageStruct*)Storage, FileName, null, null, Time, 4u);
    }

    internal static unsafe int StorageSetFileLastAccessTime(void* Storage, char* FileName, double NewTime)
    {
        if (Storage == null)
        {
            return -24;
        }

        return TStorageInternalSetFileTimes((StorageStruct*)Storage, FileName, 0.0, 0.0, NewTime, 4u);
    }

    internal static unsafe int StorageGetFileTagInfo(void* Storage, char* FileName, ushort TagID, bool* TagExists,
        uint* TagDataSize)
    {
        if (Storage == null)
        {
            return -24;
        }

        return TStorageGetFileTagInfo((StorageStruct*)Storage, FileName, TagID, TagExists, TagDataSize);
    }

    internal static unsafe int StorageGetFileTag(void* Storage, char* FileName, ushort TagID, void* TagData,
        uint* TagDataSize)
    {
        if (Storage == null)
        {
            return -24;
        }

        return TStorageGetFileTag((StorageStruct*)Storage, FileName, TagID, TagData, TagDataSize);
    }

    internal static unsafe int StorageSetFileTag(void* Storage, char* FileName, ushort TagID, void* TagData,
        uint TagDataSize)
    {
        if (Storage == null)
        {
            return -24;
        }

        return TStorageSetFileTag((StorageStruct*)Storage, FileName, TagID, TagData, TagDataSize);
    }

    internal static unsafe int StorageDeleteFileTag(void* Storage, char* FileName, ushort TagID)
    {
        if (Storage == null)
        {
            return -24;
        }

        return TStorageDeleteFileTag((StorageStruct*)Storage, FileName, TagID);
    }

    /// <summary>
    /// Plain searches pass 7 as the flags; StorageFindFirstEx lets the caller choose them.
    /// </summary>
    internal static unsafe int StorageFindFirst(void* Storage, StorageSearchStruct* Search, char* Mask,
        uint Attributes)
    {
        if (Storage == null)
        {
            return -24;
        }

        return TStorageFindFirst((StorageStruct*)Storage, Search, Mask, Attributes, 7u, 0u);
    }

    internal static unsafe int StorageFindFirstEx(void* Storage, StorageSearchStruct* Search, char* Mask,
        uint Attributes, uint Flags)
    {
        if (Storage == null)
        {
            return -24;
        }

        return TStorageFindFirst((StorageStruct*)Storage, Search, Mask, Attributes, Flags, 0u);
    }

    /// <summary>
    /// Encryption 0 and uint.MaxValue skip the KeyFlags test, and any other value is refused when
    /// KeyFlags is 1. Compression and level are passed as 0, and pages per cluster come from offset
    /// 704, set by StorageSetBuffering.
    /// </summary>
    internal static unsafe int StorageCreateFile(void* Storage, char* FileName,
        [MarshalAs(UnmanagedType.U1)] bool ReadEnabled, [MarshalAs(UnmanagedType.U1)] bool WriteEnabled,
        [MarshalAs(UnmanagedType.U1)] bool ShareDenyRead, [MarshalAs(UnmanagedType.U1)] bool ShareDenyWrite,
        uint Encryption, char* Password, uint PasswordLen, void** File,
        [MarshalAs(UnmanagedType.U1)] bool OpenExisting, [MarshalAs(UnmanagedType.U1)] bool TruncateExisting)
    {
        if (Encryption != uint.MaxValue && Encryption != 0u && KeyFlags == 1u)
        {
            return -33;
        }

        if (Storage == null)
        {
            return -24;
        }

        return TStorageCreateFile((StorageStruct*)Storage, FileName, ReadEnabled, WriteEnabled, ShareDenyRead,
            ShareDenyWrite, OpenExisting, TruncateExisting, 1u, Encryption, Password, PasswordLen, 0u, 0u,
            *(ushort*)((byte*)Storage + 704), (StorageFileHandlerStruct**)File, 0u);
    }

    internal static unsafe int StorageCreateFileCompressed(void* Storage, char* FileName,
        [MarshalAs(UnmanagedType.U1)] bool ReadEnabled, [MarshalAs(UnmanagedType.U1)] bool WriteEnabled,
        [MarshalAs(UnmanagedType.U1)] bool ShareDenyRead, [MarshalAs(UnmanagedType.U1)] bool ShareDenyWrite,
        uint Encryption, char* Password, uint PasswordLen, uint Compression, uint CompressionLevel,
        uint PagesPerCluster, void** File, [MarshalAs(UnmanagedType.U1)] bool OpenExisting,
        [MarshalAs(UnmanagedType.U1)] bool TruncateExisting)
    {
        if (Encryption != uint.MaxValue && Encryption != 0u && KeyFlags == 1u)
        {
            return -33;
        }

        if (Storage == null)
        {
            return -24;
        }

        return TStorageCreateFile((StorageStruct*)Storage, FileName, ReadEnabled, WriteEnabled, ShareDenyRead,
            ShareDenyWrite, OpenExisting, TruncateExisting, 1u, Encryption, Password, PasswordLen, Compression,
            CompressionLevel, PagesPerCluster, (StorageFileHandlerStruct**)File, 0u);
    }

    internal static unsafe int StorageOpenFile(void* Storage, char* FileName,
        [MarshalAs(UnmanagedType.U1)] bool ReadEnabled, [MarshalAs(UnmanagedType.U1)] bool WriteEnabled,
        [MarshalAs(UnmanagedType.U1)] bool ShareDenyRead, [MarshalAs(UnmanagedType.U1)] bool ShareDenyWrite,
        char* Password, uint PasswordLen, void** File)
    {
        if (Storage == null)
        {
            return -24;
        }

        return TStorageOpenFile((StorageStruct*)Storage, FileName, ReadEnabled, WriteEnabled, ShareDenyRead,
            ShareDenyWrite, false, Password, PasswordLen, (StorageFileHandlerStruct**)File, 0u);
    }

    /// <summary>
    /// Closes and then destroys the file handler even when closing fails; the handle must not be
    /// used afterwards.
    /// </summary>
    internal static unsafe int StorageCloseFile(void* File)
    {
        if (File == null)
        {
            return -24;
        }

        int result = TStorageFileHandlerClose((StorageFileHandlerStruct*)File, true, false, true);
        TStorageFileHandlerDestroy((StorageFileHandlerStruct*)File);
        return result;
    }

    internal static unsafe int StorageDeleteFile(void* Storage, char* FileName)
    {
        if (Storage == null)
        {
            return -24;
        }

        return TStorageDeleteObject((StorageStruct*)Storage, FileName);
    }

    /// <summary>
    /// Moving and delete-and-rename share TStorageMoveFile, and the last argument selects
    /// delete-and-rename.
    /// </summary>
    internal static unsafe int StorageMoveFile(void* Storage, char* OldFileName, char* NewFileName)
    {
        if (Storage == null)
        {
            return -24;
        }

        return TStorageMoveFile((StorageStruct*)Storage, OldFileName, NewFileName, false);
    }

    internal static unsafe int StorageDeleteAndRenameFile(void* Storage, char* OldFileName, char* NewFileName)
    {
        if (Storage == null)
        {
            return -24;
        }

        return TStorageMoveFile((StorageStruct*)Storage, OldFileName, NewFileName, true);
    }

    /// <summary>
    /// The handler's first field is its storage object. The size is a uint, so this entry point
    /// reaches at most 4294967295 bytes, and it passes true for ChangeActualSize and false for
    /// IncreaseSize.
    /// </summary>
    internal static unsafe int StorageSetFileSize(void* File, uint FileSize)
    {
        if (File == null)
        {
            return -24;
        }

        return TStorageObjectSetDataSize(*(StorageObjectStruct**)File, FileSize, true, false);
    }

    internal static unsafe int StorageAddTagName(void* Storage, ushort TagID, ushort TagValueType, char* TagName)
    {
        if (Storage == null)
        {
            return -24;
        }

        return TStorageAddTagName((StorageStruct*)Storage, TagID, TagValueType, TagName);
    }

    internal static unsafe int StorageSetFileTagAsString(void* Storage, char* FileName, char* TagName, ushort TagID,
        char* Value)
    {
        if (Storage == null)
        {
            return -24;
        }

        return TStorageSetFileTagAsString((StorageStruct*)Storage, FileName, TagName, TagID, Value);
    }

    internal static unsafe int StorageSetFileTagAsAnsiString(void* Storage, char* FileName, char* TagName,
        ushort TagID, byte* Value)
    {
        if (Storage == null)
        {
            return -24;
        }

        return TStorageSetFileTagAsAnsiString((StorageStruct*)Storage, FileName, TagName, TagID, Value);
    }

    /// <summary>
    /// Query searches are refused with -33 when KeyFlags is 1, before the handle is checked.
    /// </summary>
    internal static unsafe int StorageFindByQueryFirst(void* Storage, char* Directory, StorageSearchStruct* Search,
        char* Query, uint Flags)
    {
        if (KeyFlags == 1u)
        {
            return -33;
        }

        if (Storage == null)
        {
            return -24;
        }

        return TStorageFindByQueryFirst((StorageStruct*)Storage, Directory, Search, Query, Flags, 0u);
    }

    /// <summary>
    /// Allocator callback that takes items * size bytes from malloc; zcfree hands them back to
    /// free.
    /// </summary>
    internal static unsafe void* zcalloc(void* opaque, uint items, uint size)
    {
        return malloc(items * size);
    }

    internal static unsafe void zcfree(void* opaque, void* ptr)
    {
        free(ptr);
    }

    /// <summary>
    /// Run-length encodes SrcData into DstData. A run of at most three equal bytes other than 255
    /// is copied as is. A longer run, or any run of 255, becomes 255, then the run length in 7-bit
    /// groups, low group first with bit 7 set on all but the last, then the byte. The stream ends
    /// with 255 0, which no run produces because lengths are at least 1. It returns true and sets
    /// *DstSize only if the output is strictly smaller than *DstSize. AA AA AA AA packs to FF 04
    /// AA; a lone FF packs to FF 01 FF.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool PackRLE(StorageStruct* Storage, byte* SrcData, uint SrcSize, byte* DstData,
        uint* DstSize, uint Level)
    {
        byte* src = SrcData;
        byte* dst = DstData;
        uint repeat = 0u;
        uint written = 0u;
        uint capacity = *DstSize;
        while (SrcSize > 0u)
        {
            if (written >= capacity)
            {
                return false;
            }

            byte value = *src;
            src++;
            SrcSize -= 1u;
            // repeat counts copies beyond the first, so a run of 4 leaves repeat at 3; writing the
            // run brings it back to 0.
            while (SrcSize > 0u && *src == value)
            {
                repeat += 1u;
                src++;
                SrcSize -= 1u;
            }

            if (repeat <= 2u && value != 255)
            {
                if (repeat > 0u)
                {
                    repeat += 1u;
                    do
                    {
                        if (written >= capacity)
                        {
                            break;
                        }

                        *dst = value;
                        dst++;
                        written += 1u;
                        repeat -= 1u;
                    } while (repeat > 0u);
                }
                else
                {
                    *dst = value;
                    dst++;
                    written += 1u;
                }
            }
            else
            {
                // A length of 200 is written as 0xC8 0x01: 200 & 127 = 72, with bit 7 set because
                // 200 >> 7 = 1 remains.
                repeat += 1u;
                *dst = 255;
                dst++;
                written += 1u;
                do
                {
                    if (written >= capacity)
                    {
                        break;
                    }

                    byte lengthByte = (byte)(repeat & 127u);
                    repeat >>= 7;
                    if (repeat > 0u)
                    {
                        lengthByte = (byte)(lengthByte | 128u);
                    }

                    *dst = lengthByte;
                    dst++;
                    written += 1u;
                } while (repeat > 0u);

                if (written < capacity)
                {
                    *dst = value;
                    dst++;
                    written += 1u;
                }
            }
        }

        // Both end-marker bytes plus one spare byte must fit inside the capacity; otherwise the
        // result is false.
        if (written < capacity)
        {
            *dst = 255;
            dst++;
            written += 1u;
            if (written < capacity)
            {
                *dst = 0;
                written += 1u;
                if (written < capacity)
                {
                    *DstSize = written;
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Swaps the two bytes of a 16-bit value, so 0x1234 becomes 0x3412.
    /// </summary>
    internal static ushort SwapWord(ushort xxx)
    {
        return (ushort)((ushort)((xxx << 8) & 65280) | (xxx >> 8));
    }

    /// <summary>
    /// Reverses the four bytes, so 0x11223344 becomes 0x44332211. The left term moves bytes 0 and 1
    /// up by 24 and 8 bits, the right term moves bytes 2 and 3 down by 8 and 24, and bits shifted
    /// past either end drop out.
    /// </summary>
    internal static uint SwapLongWord(uint xxx)
    {
        return ((xxx & 65280u) | (xxx << 16)) << 8 | ((xxx & 16711680u) | (xxx >> 16)) >> 8;
    }

    /// <summary>
    /// The pointer argument is the GCHandle value itself; each enter needs a matching leave on the
    /// same thread.
    /// </summary>
    internal static unsafe void StoreEnterCriticalSection(void* CriticalSection)
    {
        GCHandle handle = (GCHandle)(IntPtr)CriticalSection;
        (handle.Target as Mutex).WaitOne();
    }

    internal static unsafe void StoreLeaveCriticalSection(void* CriticalSection)
    {
        GCHandle handle = (GCHandle)(IntPtr)CriticalSection;
        (handle.Target as Mutex).ReleaseMutex();
    }

    /// <summary>
    /// Separator and the fixed characters '\\', '/' and ':' all count, so any of them splits a path
    /// even when another separator is configured.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsSeparator([MarshalAs(UnmanagedType.U2)] char TestChar,
        [MarshalAs(UnmanagedType.U2)] char Separator)
    {
        int num;
        if (TestChar != Separator && TestChar != '\\' && TestChar != '/' && TestChar != ':')
        {
            num = 0;
        }
        else
        {
            num = 1;
        }

        return num != 0;
    }

    /// <summary>
    /// Matches Name against a mask in which * is any run and ? is one character, comparing one
    /// character at a time, without regard to case unless CaseSensitive. It backtracks to the last
    /// * as LikeCalc does. At the end of the name, trailing * are ignored, a final ".*" matches,
    /// and a final "." matches only if no dot was met. "readme" matches "*." but "read.me" does
    /// not.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsMatchMask(char* Name, char* Mask, [MarshalAs(UnmanagedType.U1)] bool CaseSensitive)
    {
        bool matched = true;
        char* mask = Mask;
        char* name = Name;
        char* wildcard = null;
        int skipped = 0;
        bool hasDot = false;
        do
        {
            char nameChar = *name;
            if (nameChar == '\0')
            {
                if (matched)
                {
                    while (*mask == '*')
                    {
                        mask++;
                    }

                    if (*mask == '.' && mask[1] == '*' && mask[2] == '\0')
                    {
                        mask += 2;
                    }

                    if (!hasDot && *mask == '.' && mask[1] == '\0')
                    {
                        mask += 1;
                    }

                    matched = *mask == '\0';
                }

                return matched;
            }

            if (nameChar == '.')
            {
                hasDot = true;
            }

            char maskChar = *mask;
            if (maskChar == '?')
            {
                mask++;
                name++;
            }
            else if (maskChar == '*')
            {
                wildcard = mask;
                skipped = 0;
                mask++;
                while (true)
                {
                    maskChar = *mask;
                    if (maskChar == '?')
                    {
                        mask++;
                        name++;
                        skipped++;
                        if (*name == '\0')
                        {
                            break;
                        }
                    }
                    else if (maskChar == '*')
                    {
                        mask++;
                    }
                    else
                    {
                        break;
                    }
                }

                // The case-insensitive compare is used only while the mask has a character left;
                // at the mask's end the exact compare simply runs the name to its end.
                while (*name != '\0')
                {
                    bool found;
                    if (*mask != '\0' && !CaseSensitive)
                    {
                        found = _wcsnicmp(mask, name, 1u) == 0;
                    }
                    else
                    {
                        found = wcsncmp(mask, name, 1u) == 0;
                    }

                    if (found)
                    {
                        break;
                    }

                    name++;
                }
            }
            else
            {
                if (CaseSensitive)
                {
                    matched = wcsncmp(mask, name, 1u) == 0;
                }
                else
                {
                    matched = _wcsnicmp(mask, name, 1u) == 0;
                }

                if (matched)
                {
                    mask++;
                    name++;
                }
                else
                {
                    matched = wildcard != null;
                    if (!matched)
                    {
                        return false;
                    }

                    mask = wildcard;
                    name -= skipped;
                }
            }
        } while (matched);

        return matched;
    }

    /// <summary>
    /// Converts a time of day to a fraction of a day, milliseconds since midnight divided by
    /// 86400000: 12:00:00.000 gives 0.5 and 06:00 gives 0.25. An hour of 24 or more, a minute or
    /// second of 60 or more, or 1000 or more milliseconds gives 0.
    /// </summary>
    internal static unsafe void EncodeTime(int Hour, int Min, int Sec, int MSec, double* Result)
    {
        if (Hour < 24 && Min < 60 && Sec < 60 && MSec < 1000)
        {
            *Result = (Hour * 3600000.0 + Min * 60000.0 + Sec * 1000.0 + MSec) / 86400000.0;
        }
        else
        {
            *Result = 0.0;
        }
    }

    /// <summary>
    /// Joins three rand results into 32 bits: the first 15 bits land in bits 17 to 31, the next 15
    /// in bits 2 to 16, and the low two bits of the third in bits 0 and 1.
    /// </summary>
    internal static uint StoreRandom()
    {
        int high = rand() << 15;
        int middle = (rand() & 32767 | high) << 2;
        return (uint)(rand() & 3 | middle);
    }

    /// <summary>
    /// Starts a new deflate block. It zeroes the frequencies of the 286 literal/length, 30 distance
    /// and 19 bit-length entries, which are 4 bytes apart from +148, +2440 and +2684. It then sets
    /// the frequency at +1172, entry 256 of the literal tree (148 + 256 * 4), to 1, because every
    /// block ends with that symbol, and clears four counters.
    /// </summary>
    internal static unsafe void init_block(internal_state* s)
    {
        byte* literalFreq = (byte*)s + 148;
        uint literalCount = 286u;
        do
        {
            *(short*)literalFreq = 0;
            literalFreq += 4;
            literalCount -= 1u;
        } while (literalCount > 0u);

        byte* distanceFreq = (byte*)s + 2440;
        uint distanceCount = 30u;
        do
        {
            *(short*)distanceFreq = 0;
            distanceFreq += 4;
            distanceCount -= 1u;
        } while (distanceCount > 0u);

        byte* bitLengthFreq = (byte*)s + 2684;
        uint bitLengthCount = 19u;
        do
        {
            *(short*)bitLengthFreq = 0;
            bitLengthFreq += 4;
            bitLengthCount -= 1u;
        } while (bitLengthCount > 0u);

        *(short*)((byte*)s + 1172) = 1;
        *(int*)((byte*)s + 5804) = 0;
        *(int*)((byte*)s + 5800) = 0;
        *(int*)((byte*)s + 5808) = 0;
        *(int*)((byte*)s + 5792) = 0;
    }

    /// <summary>
    /// Sifts node k down the 1-based heap at +2908, whose size is at +5200 and where the children
    /// of k are 2k and 2k + 1. Nodes are ordered by frequency in tree, and ties go to the smaller
    /// depth at +5208.
    /// </summary>
    internal static unsafe void pqdownheap(internal_state* s, ct_data_s* tree, int k)
    {
        int* heap = (int*)((byte*)s + 2908);
        byte* depth = (byte*)s + 5208;
        int value = heap[k];
        int child = k << 1;
        int heapLength = *(int*)((byte*)s + 5200);
        if (child <= heapLength)
        {
            ushort valueFreq = *(ushort*)((byte*)tree + value * 4);
            do
            {
                if (child < heapLength)
                {
                    int right = heap[child + 1];
                    int left = heap[child];
                    ushort rightFreq = *(ushort*)((byte*)tree + right * 4);
                    ushort leftFreq = *(ushort*)((byte*)tree + left * 4);
                    // Picks the smaller child; on equal frequency the shallower one wins.
                    if (rightFreq < leftFreq || (rightFreq == leftFreq && depth[right] <= depth[left]))
                    {
                        child++;
                    }
                }

                int node = heap[child];
                valueFreq = *(ushort*)((byte*)tree + value * 4);
                ushort nodeFreq = *(ushort*)((byte*)tree + node * 4);
                if (valueFreq < nodeFreq || (valueFreq == nodeFreq && depth[value] <= depth[node]))
                {
                    break;
                }

                heap[k] = node;
                k = child;
                child *= 2;
                heapLength = *(int*)((byte*)s + 5200);
            } while (child <= heapLength);
        }

        // The saved node is written once into its final slot instead of being swapped at each
        // level.
        heap[k] = value;
    }

    /// <summary>
    /// Counts how the code lengths of tree[0..max_code] will be sent, adding to the bit-length
    /// frequencies at +2684, 4 bytes per entry. Runs shorter than minCount add count to their
    /// length's frequency. Longer nonzero runs add code 16 at +2748 (2684 + 16 * 4), plus the
    /// length once when it differs from the previous one. Zero runs of 3 to 10 add code 17 at
    /// +2752, and longer ones code 18 at +2756, so 12 zeros in a row count one code 18.
    /// </summary>
    internal static unsafe void scan_tree(internal_state* s, ct_data_s* tree, int max_code)
    {
        int prevLength = -1;
        int nextLength = *(ushort*)((byte*)tree + 2);
        int count = 0;
        int maxCount = 7;
        int minCount = 4;
        // Zero lengths allow runs up to 138 and need at least 3. A nonzero length is sent once and
        // then repeated 3 to 6 times, which is why a new length uses the limits 7 and 4.
        if (nextLength == 0)
        {
            maxCount = 138;
            minCount = 3;
        }

        *(short*)((byte*)tree + max_code * 4 + 6) = -1;
        // The length of entry max_code + 1 (offset max_code * 4 + 6) was set to 0xFFFF just above,
        // so it never equals a real length and the last run always ends at max_code.
        if (0 <= max_code)
        {
            byte* next = (byte*)tree + 6;
            int remaining = max_code + 1;
            do
            {
                int currentLength = nextLength;
                nextLength = *(ushort*)next;
                count++;
                if (count >= maxCount || currentLength != nextLength)
                {
                    if (count < minCount)
                    {
                        *(ushort*)((byte*)s + 2684 + currentLength * 4) += (ushort)count;
                    }
                    else if (currentLength != 0)
                    {
                        if (currentLength != prevLength)
                        {
                            *(ushort*)((byte*)s + 2684 + currentLength * 4) += 1;
                        }

                        *(ushort*)((byte*)s + 2748) += 1;
                    }
                    else if (count <= 10)
                    {
                        *(ushort*)((byte*)s + 2752) += 1;
                    }
                    else
                    {
                        *(ushort*)((byte*)s + 2756) += 1;
                    }

                    count = 0;
                    prevLength = currentLength;
                    // The limits for the next run depend on the length that follows: a zero starts
                    // a long zero run, the same length means it was just sent and allows 3 to 6
                    // more copies, and any other length must be sent first.
                    if (nextLength == 0)
                    {
                        maxCount = 138;
                        minCount = 3;
                    }
                    else if (currentLength == nextLength)
                    {
                        maxCount = 6;
                        minCount = 3;
                    }
                    else
                    {
                        maxCount = 7;
                        minCount = 4;
                    }
                }

                next += 4;
                remaining -= 1;
            } while (remaining > 0);
        }
    }
}

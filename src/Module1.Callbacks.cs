/*
 * Gives native code the callbacks it needs for key passwords and for SSLClient's BIOs, and keeps
 * the byte FIFO those BIOs move data through. Each delegate is held in a static readonly field
 * before its function pointer is taken, which keeps it reachable for as long as native code may
 * call the pointer. The BIO callbacks find their state at fixed byte offsets into bio_st: the
 * BioStream pointer at 32, two ints at 16 and 20 that create sets and destroy clears, and the
 * close flag at 24. In BioStream, iBytesRead counts the bytes held and nBufferSize is the
 * capacity.
 */
using System;
using System.Runtime.InteropServices;

//-----------------------------------------------------------------------------
// Module1: the callbacks handed to native code (the key password callbacks,
// the BIO_METHOD of SSLClient's BIOs) and the BioStream FIFO behind those
// BIOs.  The delegates live for the process.
//-----------------------------------------------------------------------------
internal partial class Module1
{
    /// <summary>
    /// Every delegate is Cdecl, so its pointer matches the C calling convention of the native slot
    /// it fills.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal unsafe delegate int PasswordProc(sbyte* buf, int size, int rwflag, void* userdata);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal unsafe delegate int BioDataProc(bio_st* h, sbyte* buf, int num);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal unsafe delegate int BioCtrlProc(bio_st* h, int cmd, int larg, void* parg);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal unsafe delegate int BioProc(bio_st* h);

    /// <summary>
    /// These fields are the only references to the delegates. If one were dropped, the matching
    /// function pointer below could be called after its delegate was collected.
    /// </summary>
    internal unsafe static readonly PasswordProc s_PasswordCallback = PasswordCallback;
    internal unsafe static readonly PasswordProc s_KeyLoaderPassCB = AsymmetricKey_KeyLoader_PassCB;
    private unsafe static readonly BioDataProc s_BioStreamWrite = BioStreamWrite;
    private unsafe static readonly BioDataProc s_BioStreamRead = BioStreamRead;
    private unsafe static readonly BioCtrlProc s_BioStreamCtrl = BioStreamCtrl;
    private unsafe static readonly BioProc s_BioStreamCreate = BioStreamCreate;
    private unsafe static readonly BioProc s_BioStreamDestroy = BioStreamDestroy;
    private unsafe static readonly BioCtrlProc s_BioStreamCallbackCtrl = BioStreamCallbackCtrl;

    // the BIO_METHOD slots that CreateBioMethod fills
    internal static readonly IntPtr pfnBioStreamWrite = Marshal.GetFunctionPointerForDelegate(s_BioStreamWrite);
    internal static readonly IntPtr pfnBioStreamRead = Marshal.GetFunctionPointerForDelegate(s_BioStreamRead);
    internal static readonly IntPtr pfnBioStreamCtrl = Marshal.GetFunctionPointerForDelegate(s_BioStreamCtrl);
    internal static readonly IntPtr pfnBioStreamCreate = Marshal.GetFunctionPointerForDelegate(s_BioStreamCreate);
    internal static readonly IntPtr pfnBioStreamDestroy = Marshal.GetFunctionPointerForDelegate(s_BioStreamDestroy);
    internal static readonly IntPtr pfnBioStreamCallbackCtrl = Marshal.GetFunctionPointerForDelegate(s_BioStreamCallbackCtrl);

    internal static unsafe int BioStreamCtrl(bio_st* h, int cmd, int larg, void* parg)
    {
        // Only the pending and set-close commands are answered; every other command returns 0.
        switch (cmd)
        {
            case BIO_CTRL_PENDING:
                // Pending reports the size of the BioStream kept at offset 32.
                return BioStreamGetSize(*((BioStream**)((byte*)h + 32)));
            case BIO_CTRL_SET_CLOSE:
                *((int*)((byte*)h + 24)) = larg;
                // Set-close stores larg at offset 24 and reports success.
                return 1;
        }
        return 0;
    }

    // the BioStream rides in the method's name slot
    internal static unsafe int BioStreamCreate(bio_st* h)
    {
        *((void**)((byte*)h + 32)) = *((void**)(*((byte**)h) + 8));
        *((int*)((byte*)h + 16)) = 1;
        *((int*)((byte*)h + 20)) = 0;
        return 1;
    }

    /// <summary>
    /// Destroy deletes the BioStream once and nulls its slot, so a second destroy frees nothing. It
    /// also zeroes the int at offset 16 that create set to 1.
    /// </summary>
    internal static unsafe int BioStreamDestroy(bio_st* h)
    {
        BioStream* pIO = *((BioStream**)((byte*)h + 32));
        if (pIO != null)
        {
            BioStreamDelete(pIO, 1);
            *((void**)((byte*)h + 32)) = null;
        }
        *((int*)((byte*)h + 16)) = 0;
        return 1;
    }

    internal static unsafe int BioStreamCallbackCtrl(bio_st* h, int cmd, int larg, void* parg) { return 0; }

    // append to the FIFO, growing its buffer as needed
    internal static unsafe int BioStreamAppend(BioStream* h, void* data, uint len)
    {
        int held = h->iBytesRead;
        // The buffer grows only when the held bytes plus the new bytes exceed the capacity. The
        // size doubles until it fits: with 4096 bytes of capacity, 4000 held and 200 arriving, the
        // new size is 8192.
        if ((long)held + len > h->nBufferSize)
        {
            uint size = (uint)h->nBufferSize;
            while (size < (long)held + len)
            {
                size = size * 2;
            }
            // These are VirtualAlloc's commit flag (4096) and read-write page protection (4), and
            // the new block is fully committed.
            void* buffer = VirtualAlloc(null, size, 4096, 4);
            if (buffer == null)
            {
                // On allocation failure the old buffer and count are left as they were, and the
                // caller gets a negative value carrying the write-retry code.
                return int.MinValue | (int)SSLApi.Common.Misc.BioReturnCode.BIO_WANT_WRITE;
            }
            // The held bytes are copied before the old block is released with MEM_RELEASE (32768),
            // which needs size 0.
            memmove(buffer, h->pBuffer, (uint)held);
            VirtualFree(h->pBuffer, 0, 32768);
            h->pBuffer = buffer;
            h->nBufferSize = (int)size;
        }
        // The new bytes go straight after the held ones, and the full length is reported as
        // written.
        memmove((byte*)h->pBuffer + held, data, len);
        h->iBytesRead = held + (int)len;
        return (int)len;
    }

    // take from the head of the FIFO
    internal static unsafe int BioStreamTake(BioStream* h, void* data, uint len)
    {
        int held = h->iBytesRead;
        // An empty FIFO returns a negative value carrying the read-retry code instead of 0.
        if (held == 0)
        {
            return int.MinValue | (int)SSLApi.Common.Misc.BioReturnCode.BIO_WANT_READ;
        }
        // Take hands out the oldest bytes and shifts the rest to the front. With 10 bytes held and
        // a request for 4, it returns 4 and leaves 6 bytes starting at offset 0.
        int taken = (int)Math.Min((uint)held, len);
        memmove(data, h->pBuffer, (uint)taken);
        memmove(h->pBuffer, (byte*)h->pBuffer + taken, (uint)(held - taken));
        h->iBytesRead = held - taken;
        return taken;
    }
}

using System;
using System.Threading;

namespace Cognex.Checker.SDK.Core
{
  /// <summary>
  /// Where a field stands in a UDP frame of EnetGFFP. Both frames begin with the 2 magic bytes;
  /// byteNum counts from the first byte after them, a field of several bytes is little-endian.
  /// </summary>
  internal class ByteBitPos
  {
    internal const int HeaderSize = 2;

    internal readonly int byteNum, bitNum, bitCount;
    internal readonly IO io;
    private readonly Type bbType_;
    private readonly ByteBitConverter toHost_, toDevice_;

    internal ByteBitPos(int byteNum, int bitNum, int bitCount, IO io, Type bbType)
      : this(byteNum, bitNum, bitCount, io, bbType, null, null)
    {
    }

    internal ByteBitPos(int byteNum, int bitNum, int bitCount, IO io, Type bbType,
                        ByteBitConverter toHost, ByteBitConverter toDevice)
    {
      this.byteNum = byteNum;
      this.bitNum = bitNum;
      this.bitCount = bitCount;
      this.io = io;
      bbType_ = bbType;
      toHost_ = toHost;
      toDevice_ = toDevice;
    }

    internal ByteBit CreateBB(byte[] buffer, object bufferLock, ManualResetEvent firstRefresh)
    {
      if (bbType_ == typeof(AdminByteBit))
        return new AdminByteBit(this, buffer, bufferLock, firstRefresh);
      return new ByteBit(this, buffer, bufferLock, firstRefresh);
    }

    private int ByteCount { get { return (bitNum + bitCount + 7) / 8; } }
    private ulong Mask { get { return ((1UL << bitCount) - 1) << bitNum; } }

    internal uint Read(byte[] buffer)
    {
      ulong raw = 0;
      for (int i = 0; i < ByteCount; i++)
        raw |= (ulong)buffer[HeaderSize + byteNum + i] << (8 * i);
      uint val = (uint)((raw & Mask) >> bitNum);
      return toHost_ == null ? val : toHost_(val);
    }

    internal void Write(byte[] buffer, uint val)
    {
      ulong raw = 0;
      for (int i = 0; i < ByteCount; i++)
        raw |= (ulong)buffer[HeaderSize + byteNum + i] << (8 * i);
      raw = (raw & ~Mask) | (((ulong)(toDevice_ == null ? val : toDevice_(val)) << bitNum) & Mask);
      for (int i = 0; i < ByteCount; i++)
        buffer[HeaderSize + byteNum + i] = (byte)(raw >> (8 * i));
    }
  }

  /// <summary>
  /// A field of the frame received from the device; raises Changed, Set and Cleared when a new frame changes it.
  /// </summary>
  internal class ByteBit
  {
    internal const int FirstFrameTimeoutMs = 500;

    protected readonly ByteBitPos pos_;
    protected readonly byte[] buffer_;
    protected readonly object lock_;
    private readonly ManualResetEvent firstRefresh_;
    private uint last_;

    internal ByteBit(ByteBitPos pos, byte[] buffer, object bufferLock, ManualResetEvent firstRefresh)
    {
      pos_ = pos;
      buffer_ = buffer;
      lock_ = bufferLock;
      firstRefresh_ = firstRefresh;
    }

    public event ValueChanged Changed;
    public event DataRefresh Set;
    public event DataRefresh Cleared;

    /// <summary>The checker named as the sender of the events.</summary>
    internal IChecker CheckerEventSendTo { get; set; }

    public virtual uint Value
    {
      get
      {
        if (pos_.io == IO.Input)
          firstRefresh_.WaitOne(FirstFrameTimeoutMs, false);
        lock (lock_)
          return pos_.Read(buffer_);
      }
      set { throw new InvalidOperationException("This field is read-only"); }
    }

    internal void fireEventsIfNeeded()
    {
      uint val;
      lock (lock_)
        val = pos_.Read(buffer_);
      if (val == last_)
        return;
      bool wasClear = last_ == 0;
      last_ = val;
      if (Changed != null)
        Changed(CheckerEventSendTo, val);
      DataRefresh edge = val == 0 ? Cleared : wasClear ? Set : null;
      if (edge != null)
        edge(CheckerEventSendTo);
    }
  }

  /// <summary>A field of the frame sent to the device; setting it writes the send buffer.</summary>
  internal class AdminByteBit : ByteBit
  {
    internal AdminByteBit(ByteBitPos pos, byte[] buffer, object bufferLock, ManualResetEvent firstRefresh)
      : base(pos, buffer, bufferLock, firstRefresh)
    {
    }

    public override uint Value
    {
      get { return base.Value; }
      set
      {
        lock (lock_)
          pos_.Write(buffer_, value);
      }
    }
  }
}

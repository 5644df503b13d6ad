using System;
using System.Collections.Generic;

using System.Drawing;
using System.Xml.Schema;
using System.Xml.Serialization;

using Cognex.Utilities;

namespace
Cognex.VS03 {

//
// An rle run is a change in image value indicated by a span length
// and a value that is (presumably) different from the previous
// run's value.
//
[Serializable]
public struct
RleRun : IXmlSerializable
{
	/// <summary>
	/// The sum of Length over a scanline gives its Width.
	/// </summary>
	public int				Length;
	public byte				Value;

	public
		RleRun(int length, byte value)
	{
		this.Length = length;

		this.Value = value;
	}

	// IXmlSerializable Members

	XmlSchema
	IXmlSerializable.GetSchema()
	{
		return null;
	}

	void
	IXmlSerializable.ReadXml(System.Xml.XmlReader reader)
	{
		reader.ReadStartElement();

		// Length is read before Value, matching the order WriteXml writes them.
		this.Length = (int)XmlSerializable.DeserializeObject(reader
			, typeof(int));
		System.Diagnostics.Debug.Assert(this.Length >= 0);

		this.Value = (byte)XmlSerializable.DeserializeObject(reader
			, typeof(byte));

		reader.ReadEndElement();
	}

	void
	IXmlSerializable.WriteXml(System.Xml.XmlWriter writer)
	{
		XmlSerializable.SerializeObject(this.Length, "length", writer);
		XmlSerializable.SerializeObject(this.Value, "value", writer);
	}
}

// 
// An rle scanline is a collection of rle runs
// 
[Serializable]
public class
RleScanline : XmlSerializable, IEnumerable<RleRun>, ICloneable
{
	/// <summary>
	/// Starts as an empty array so Width is 0 and enumeration yields nothing.
	/// </summary>
	RleRun[]			runs_ = new RleRun[0];

	public
		RleScanline()
	{
	}

	public
		RleScanline(RleRun[] runs)
	{
		// The array is kept, not copied, so later changes by the caller show through.
		this.runs_ = runs;
	}

	public int
		Width {
		get {
			int	nxCells = 0;

			for (IEnumerator<RleRun> i = this.GetEnumerator();
			i.MoveNext();) {
				RleRun	run = i.Current;

				nxCells += run.Length;
			}

			return (nxCells);
		}
	}

	static public bool
		operator==(RleScanline lhs, RleScanline rhs)
	{
		// Runs are compared in order, so scanlines are equal only with equal runs in the same
		// sequence and the same count.
		if (Object.ReferenceEquals(lhs, rhs)) {
			return true;
		} else if (Object.ReferenceEquals(lhs, null)
		   || Object.ReferenceEquals(rhs, null)) {
			return false;
		} else {
			IEnumerator<RleRun>	i1 = lhs.GetEnumerator();
			IEnumerator<RleRun>	i2 = rhs.GetEnumerator();

			while (i1.MoveNext()) {
				if (i2.MoveNext()) {
					RleRun	runB = i2.Current;

					if (Object.Equals(i1.Current, runB)) {
						continue;
					} else {
						return false;
					}
				} else {
					return false;
				}
			}

			// The left side is exhausted; the right side must be too, or it had extra runs.
			return (i2.MoveNext() == false);
		}
	}

	static public bool
		operator!=(RleScanline lhs, RleScanline rhs)
	{
		return (lhs == rhs) == false;
	}

	public override bool
		Equals(Object other)
	{
		return (this == (other as RleScanline));
	}

	public override int
		GetHashCode()
	{
		// Hashes the runs in order, so equal scanlines hash alike.
		int hash = 17;
		foreach (RleRun run in this) {
			hash = unchecked(hash * 31 + run.Length * 256 + run.Value);
		}
		return (hash);
	}

	// IEnumerable<RleRun> Members

	public virtual IEnumerator<RleRun>
		GetEnumerator()
	{
		return ((IEnumerable<RleRun>)this.runs_).GetEnumerator();
	}

	// IEnumerable members

	public virtual System.Collections.IEnumerator
		GetBasicEnumerator()
	{
		// Do this manually as the cast to IEnumerable makes the generic
		// collection imlementation an explicit one. :-(.
		//
		return this.runs_.GetEnumerator();
	}

	System.Collections.IEnumerator
		System.Collections.IEnumerable.GetEnumerator()
	{
		return this.GetBasicEnumerator();
	}

	// ICloneable members

	Object
		ICloneable.Clone()
	{
		// RleRun is a struct, so a shallow array clone already copies every run.
		RleRun[] runs = (RleRun[])((Array)this.runs_).Clone();

		return (new RleScanline(runs));
	}
}

//
// An rle image is just a collection of rle scanlines.
//
[Serializable]
public class
RleImage : XmlSerializable, IEnumerable<RleScanline>, ICloneable
{
	RleScanline[]		scanlines_ = new RleScanline[0];

	public RleImage()
	{
	}

	public RleImage(RleScanline[] scanlines)
	{
		// The array is kept, not copied.
		scanlines_ = scanlines;
	}

	static public bool
		operator==(RleImage lhs, RleImage rhs)
	{
		if (Object.ReferenceEquals(lhs, rhs)) {
			return true;
		} else if (Object.ReferenceEquals(lhs, null)
		   || Object.ReferenceEquals(rhs, null)) {
			return false;
		} else {
			IEnumerator<RleScanline>	i1 = lhs.GetEnumerator();
			IEnumerator<RleScanline>	i2 = rhs.GetEnumerator();

			// Each scanline pair is compared through RleScanline.Equals, so by run content.
			while (i1.MoveNext()) {
				if (i2.MoveNext()) {
					if (Object.Equals(i1.Current, i2.Current)) {
						continue;
					} else {
						return false;
					}
				} else {
					return false;
				}
			}

			return (i2.MoveNext() == false);
		}
	}

	static public bool
		operator!=(RleImage lhs, RleImage rhs)
	{
		return (lhs == rhs) == false;
	}

	public override bool
		Equals(Object other)
	{
		return this == (other as RleImage);
	}

	public override int
		GetHashCode()
	{
		// Hashes the scanlines in order, so equal images hash alike.
		int hash = 17;
		foreach (RleScanline scanline in this) {
			hash = unchecked(hash * 31
				+ (Object.ReferenceEquals(scanline, null) ? 0 : scanline.GetHashCode()));
		}
		return hash;
	}

	// IEnumerable<RleScanline> Members

	public virtual IEnumerator<RleScanline>
		GetEnumerator()
	{
		return ((IEnumerable<RleScanline>)this.scanlines_).GetEnumerator();
	}

	// IEnumerable members

	public virtual System.Collections.IEnumerator
		GetBasicEnumerator()
	{
		// Do this manually as the cast to IEnumerable makes the generic
		// collection implimentation an explicit one. :-(.
		//
		return this.scanlines_.GetEnumerator(); ;
	}

	System.Collections.IEnumerator
		System.Collections.IEnumerable.GetEnumerator()
	{
		return (this.GetBasicEnumerator());
	}

	// ICloneable Members

	Object
		ICloneable.Clone()
	{
		// Each scanline is cloned too, so the copy shares no run arrays with this image.
		RleScanline[] scanlines =
			new RleScanline[this.scanlines_.Length];
		int i = 0;
		foreach (RleScanline scanline in this.scanlines_) {
			scanlines[i++] = (RleScanline)((ICloneable)scanline).Clone();
		}

		return (new RleImage(scanlines));
	}
}

/// <summary>A run-length mask placed at an offset in the image.</summary>
public interface IMask {
	Size Offset { get; }
	RleImage Rle();
}

//
// Templated image class (manifests a particular rle image and offset in a
// compile-time type system). Used like C++ rle_image<> in IMC library.
//
public class
Mask<TMASKPROTO> : IMask where TMASKPROTO : RleImage
{
	private Size			offset_;

	private RleImage		rle_;

	public virtual Size
	Offset {
		get {
			return offset_;
		}
	}

	/// <summary>
	/// The generic argument is not checked against the type of rle.
	/// </summary>
	public Mask(Size offset, RleImage rle)
	{
		offset_ = offset;

		rle_ = rle;
	}

	public virtual RleImage
	Rle()
	{
		return rle_;
	}
}
}

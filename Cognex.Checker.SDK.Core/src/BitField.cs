/*
 * Holds a 32-bit value that callers read or change per bit or whole. Each write is passed back
 * through the setter delegate given at construction, and a null setter makes every write throw.
 */
using System;


namespace Cognex.Checker.SDK.Core
{
public class BitField
{
    private UInt32 val;
    private BitFieldSetter setter;

    internal BitField(BitFieldSetter setter)
    {
        this.setter = setter;
    }

    public static implicit operator UInt32(BitField a)
    {
        return a.val;
    }

    /// <summary>
    /// Unlike the indexer and IntegerValue, this skips both the read-only check and the setter
    /// callback.
    /// </summary>
    internal void setVal(UInt32 val)
    {
        this.val = val;
    }
    
    public Boolean this[Int32 index]
    {
        get 
        {
            // Shifts the wanted bit down to position 0 and tests it, so with val 0b1010, index 1
            // gives true and index 2 gives false.
            return !((val >> index & (UInt32)1) == 0);
        }
        set
        {
            if (setter == null)
            {
                throw new InvalidOperationException("This is a read-only BitField");
            }
            UInt32 tmp = ((UInt32)1) << index;
            if (value)
            {
                val = val | tmp;
            }
            else
            {
                tmp = ~tmp;
                val = val & tmp;
            }
            setter(this);
        }
    }
    public UInt32 IntegerValue
    {
        get { return val; }
        set 
        {
            if (setter == null)
            {
                throw new InvalidOperationException("This is a read-only BitField");
            }
            val = value;
            setter(this);
        }
    }
}
}

// Replacement for CodeStage Anti-Cheat Toolkit's obscured types (the toolkit is not on this machine):
// each value is kept XOR-ed with a random per-instance key, converts both ways implicitly like the plain
// value, and compares, hashes and prints by its plain value.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// These never report tampering, unlike the toolkit's types, which can alert its
    /// ObscuredCheatingDetector.
    /// </summary>
    static class ObscuredKey
    {
        public static long Next() { return Random.Shared.NextInt64(); }
    }

    public struct ObscuredLong : IEquatable<ObscuredLong>
    {
        long key, hidden;
        ObscuredLong(long value) { key = ObscuredKey.Next(); hidden = value ^ key; }
        long Plain { get { return hidden ^ key; } }

        public void RandomizeCryptoKey() { long value = Plain; key = ObscuredKey.Next(); hidden = value ^ key; }

        public static implicit operator ObscuredLong(long value) { return new ObscuredLong(value); }
        public static implicit operator long(ObscuredLong o) { return o.Plain; }
        public bool Equals(ObscuredLong other) { return Plain == other.Plain; }
        public override bool Equals(object obj) { return obj is ObscuredLong o && Equals(o); }
        public override int GetHashCode() { return Plain.GetHashCode(); }
        public override string ToString() { return Plain.ToString(); }
        public string ToString(string format) { return Plain.ToString(format); }
        public string ToString(string format, IFormatProvider provider) { return Plain.ToString(format, provider); }
    }

    /// <summary>
    /// Unlike the toolkit, only ObscuredLong has RandomizeCryptoKey here; this type and the float,
    /// bool and string ones do not.
    /// </summary>
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        readonly int key, hidden;
        ObscuredInt(int value) { key = (int)ObscuredKey.Next(); hidden = value ^ key; }
        int Plain { get { return hidden ^ key; } }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt o) { return o.Plain; }
        public bool Equals(ObscuredInt other) { return Plain == other.Plain; }
        public override bool Equals(object obj) { return obj is ObscuredInt o && Equals(o); }
        public override int GetHashCode() { return Plain.GetHashCode(); }
        public override string ToString() { return Plain.ToString(); }
    }

    public struct ObscuredFloat : IEquatable<ObscuredFloat>
    {
        readonly int key, hidden;
        ObscuredFloat(float value) { key = (int)ObscuredKey.Next(); hidden = BitConverter.SingleToInt32Bits(value) ^ key; }
        float Plain { get { return BitConverter.Int32BitsToSingle(hidden ^ key); } }

        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        public static implicit operator float(ObscuredFloat o) { return o.Plain; }
        public bool Equals(ObscuredFloat other) { return Plain.Equals(other.Plain); }
        public override bool Equals(object obj) { return obj is ObscuredFloat o && Equals(o); }
        public override int GetHashCode() { return Plain.GetHashCode(); }
        public override string ToString() { return Plain.ToString(); }
    }

    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        readonly int key, hidden;
        ObscuredBool(bool value) { key = (int)ObscuredKey.Next() | 1; hidden = (value ? 1 : 0) ^ key; }
        bool Plain { get { return (hidden ^ key) == 1; } }

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool o) { return o.Plain; }
        public bool Equals(ObscuredBool other) { return Plain == other.Plain; }
        public override bool Equals(object obj) { return obj is ObscuredBool o && Equals(o); }
        public override int GetHashCode() { return Plain.GetHashCode(); }
        public override string ToString() { return Plain.ToString(); }
    }

    public sealed class ObscuredString : IEquatable<ObscuredString>
    {
        readonly char key;
        readonly char[] hidden;
        ObscuredString(string value)
        {
            key = (char)(ObscuredKey.Next() & 0x7FFF | 1);
            hidden = value.ToCharArray();
            for (int i = 0; i < hidden.Length; i++) hidden[i] ^= key;
        }
        string Plain
        {
            get
            {
                var c = (char[])hidden.Clone();
                for (int i = 0; i < c.Length; i++) c[i] ^= key;
                return new string(c);
            }
        }

        public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }
        public static implicit operator string(ObscuredString o) { return o == null ? null : o.Plain; }
        public static bool operator ==(ObscuredString a, ObscuredString b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (a is null || b is null) return false;
            return a.Plain == b.Plain;
        }
        public static bool operator !=(ObscuredString a, ObscuredString b) { return !(a == b); }
        public bool Equals(ObscuredString other) { return this == other; }
        public override bool Equals(object obj) { return obj is ObscuredString o && this == o; }
        public override int GetHashCode() { return Plain.GetHashCode(); }
        public override string ToString() { return Plain; }
    }
}

// Stand-in for CodeStage Anti-Cheat Toolkit's obscured types: own code, only the members the game calls.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// An int kept as is (no obscuring).
    /// </summary>
    public struct ObscuredInt
    {
        private int _value;

        public ObscuredInt(int value)
        {
            _value = value;
        }

        public static implicit operator ObscuredInt(int value)
        {
            return new ObscuredInt(value);
        }

        public static implicit operator int(ObscuredInt value)
        {
            return value._value;
        }

        public static ObscuredInt operator ++(ObscuredInt value)
        {
            return new ObscuredInt(value._value + 1);
        }

        public static ObscuredInt operator --(ObscuredInt value)
        {
            return new ObscuredInt(value._value - 1);
        }

        public override string ToString()
        {
            return _value.ToString();
        }
    }

    /// <summary>
    /// A float kept as is (no obscuring).
    /// </summary>
    public struct ObscuredFloat
    {
        private float _value;

        public ObscuredFloat(float value)
        {
            _value = value;
        }

        public static implicit operator ObscuredFloat(float value)
        {
            return new ObscuredFloat(value);
        }

        public static implicit operator float(ObscuredFloat value)
        {
            return value._value;
        }

        public override string ToString()
        {
            return _value.ToString();
        }
    }
}

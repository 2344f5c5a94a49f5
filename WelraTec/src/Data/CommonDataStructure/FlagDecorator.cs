/*
 * Pairs an instance of D with a flag of type F and a settable Handled marker. BoolFlag and
 * StringFlag fix the flag type to bool or string and pass their constructors straight to the base.
 */
namespace WelraTec.Data.CommonDataStructure
{
    public class FlagDecorator<F, D>
    {
        public FlagDecorator()
        {

        }
        public FlagDecorator(F f, D d)
        {
            Flag = f;
            Instance = d;
        }
        /// <summary>
        /// Flag keeps default(F) here: false for BoolFlag and null for StringFlag.
        /// </summary>
        public FlagDecorator(D d)
        {
            Instance = d;
        }
        public F Flag { get; set; }
        public D Instance { get; set; }
        public bool Handled { get; set; }
    }

    public class BoolFlag<D> : FlagDecorator<bool, D>
    {
        public BoolFlag() : base()
        {
        }
        public BoolFlag(bool f, D d) : base(f, d)
        {
        }
        public BoolFlag(D d) : base(d)
        {
        }
    }

    public class StringFlag<D> : FlagDecorator<string, D>
    {
        public StringFlag() : base()
        {
        }
        public StringFlag(string f, D d) : base(f, d)
        {
        }
        public StringFlag(D d) : base(d)
        {
        }
    }
}

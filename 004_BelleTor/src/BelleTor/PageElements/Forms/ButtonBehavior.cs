/*
 * Provides shared button behavior values, each holding an integer type code that is set in the
 * constructor and read back through Type. None, Invert and Outline return the same static instance
 * on every call. Push returns one shared PushButtonAppearance. Each CreatePush overload builds a
 * new appearance from the given labels and images.
 */
using System;

namespace BelleTor.PageElements.Forms {
    internal class ButtonBehavior {
        public static ButtonBehavior None {
            get {
                return none;
            }
        }
        public static ButtonBehavior Invert {
            get {
                return invert;
            }
        }
        public static ButtonBehavior Outline {
            get {
                return outline;
            }
        }
        /// <summary>
        /// This is a single shared instance built from PushCode. CreatePush returns a new object on
        /// each call instead.
        /// </summary>
        public static PushButtonAppearance Push {
            get {
                return push;
            }
        }
        public static PushButtonAppearance CreatePush(string downLabel) {
            return new PushButtonAppearance(downLabel);
        }
        public static PushButtonAppearance CreatePush(string downLabel, string rolloverLabel) {
            return new PushButtonAppearance(downLabel, rolloverLabel);
        }
        public static PushButtonAppearance CreatePush(string downLabel, string rolloverLabel, Graphics.BelleTor.Imaging.ImageData2 downImage, Graphics.BelleTor.Imaging.ImageData2 rolloverImage) {
            return new PushButtonAppearance(downLabel, rolloverLabel, downImage, rolloverImage);
        }
        internal ButtonBehavior(int type) {
            nType = type;
        }
        internal int Type {
            get {
                return nType;
            }
        }
        /// <summary>
        /// Static initializers run in textual order, so these codes must stay above the instances
        /// that copy them. If they moved below, those instances would get type 0. The fields are
        /// not readonly, but reassigning one later leaves the existing instances' Type unchanged.
        /// </summary>
        internal static int NoneCode = 78;
        internal static int InvertCode = 73;
        internal static int OutlineCode = 79;
        internal static int PushCode = 80;
        private static ButtonBehavior none = new ButtonBehavior(NoneCode);
        private static ButtonBehavior invert = new ButtonBehavior(InvertCode);
        private static ButtonBehavior outline = new ButtonBehavior(OutlineCode);
        private static PushButtonAppearance push = new PushButtonAppearance(PushCode);
        private int nType;
    }
}

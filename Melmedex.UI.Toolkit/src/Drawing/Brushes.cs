/*
 * Supplies one shared brush per named color, built only when first asked for and then kept in a
 * private static field until it is released. Each read-only property checks its own field and
 * creates a SolidBrush from the matching Palette color only when that field is null. It stores the
 * new brush and returns the stored instance, so repeated reads give every caller the same object.
 * The internal Dispose method goes through the fields, releases each brush that was built and sets
 * the field back to null. After that call the next read of a property builds a fresh brush, so the
 * fields act as a cache that can be emptied and refilled.
 */
using Melmedex.Utilities;
namespace Melmedex.UI.Toolkit.Drawing
{
    using Palette = Melmedex.Utilities.Palette;

    /// <summary>
    /// Predefined Brush colors
    /// </summary>
    public static class Brushes
    {
        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.AliceBlue"/>
        /// </summary>
        public static Brush AliceBlue
        {
            get
            {
                // First read: _aliceblue is still null, so a SolidBrush is built from
                // Palette.AliceBlue and stored. Second read: the test is false and the stored
                // object comes back. So Brushes.AliceBlue and any later Brushes.AliceBlue refer to
                // the same brush until Dispose empties the field.
                if (_aliceblue == null) { _aliceblue = new SolidBrush(Palette.AliceBlue); }
                return _aliceblue;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.AntiqueWhite"/>
        /// </summary>
        public static Brush AntiqueWhite
        {
            get
            {
                // Palette.AntiqueWhite is evaluated only inside this branch. The color is looked
                // up once, when the brush is built, and not again on the reads that follow.
                if (_antiquewhite == null) { _antiquewhite = new SolidBrush(Palette.AntiqueWhite); }
                return _antiquewhite;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Aqua"/>
        /// </summary>
        public static Brush Aqua
        {
            get
            {
                // If building the brush throws, or reading Palette.Aqua throws, the assignment
                // never happens. Then _aqua stays null, the exception goes to the caller, and the
                // next read of Aqua simply tries the construction again.
                if (_aqua == null) { _aqua = new SolidBrush(Palette.Aqua); }
                return _aqua;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Aquamarine"/>
        /// </summary>
        public static Brush Aquamarine
        {
            get
            {
                // This getter never returns null. Either the field already holds a brush, or it
                // has just received the result of a new expression, which C# never yields as null.
                if (_aquamarine == null) { _aquamarine = new SolidBrush(Palette.Aquamarine); }
                return _aquamarine;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Azure"/>
        /// </summary>
        public static Brush Azure
        {
            get
            {
                // The returned brush is shared by every reader of Azure, and releasing it belongs
                // to Brushes.Dispose. The test here looks only for null, so a brush that a caller
                // disposed on its own would still be handed out on later reads.
                if (_azure == null) { _azure = new SolidBrush(Palette.Azure); }
                return _azure;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Beige"/>
        /// </summary>
        public static Brush Beige
        {
            get
            {
                // Trace: read Beige, _beige is null, and a brush is built and kept. Read again,
                // and the same brush is returned. Brushes.Dispose runs and sets _beige to null.
                // Read a third time, and a second, different brush is built.
                if (_beige == null) { _beige = new SolidBrush(Palette.Beige); }
                return _beige;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Bisque"/>
        /// </summary>
        public static Brush Bisque
        {
            get
            {
                // Nothing is allocated for Bisque until this line runs. A program that never asks
                // for Bisque never builds its brush, and Dispose later finds _bisque null and
                // skips it.
                if (_bisque == null) { _bisque = new SolidBrush(Palette.Bisque); }
                return _bisque;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Black"/>
        /// </summary>
        public static Brush Black
        {
            get
            {
                // The property type is Brush while the stored object is a SolidBrush. Callers work
                // with it through Brush and are not told which concrete type sits behind it.
                if (_black == null) { _black = new SolidBrush(Palette.Black); }
                return _black;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.BlanchedAlmond"/>
        /// </summary>
        public static Brush BlanchedAlmond
        {
            get
            {
                // Each color has its own field, so building BlanchedAlmond neither reads nor
                // changes the cached brush of any other color. Reading colors in any order gives
                // the same results.
                if (_blanchedalmond == null) { _blanchedalmond = new SolidBrush(Palette.BlanchedAlmond); }
                return _blanchedalmond;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Blue"/>
        /// </summary>
        public static Brush Blue
        {
            get
            {
                // A new color needs three matching parts: a property shaped like this one, a
                // private static field, and a block in Dispose. A field left out of Dispose would
                // keep its brush across a Dispose call while the rest are released.
                if (_blue == null) { _blue = new SolidBrush(Palette.Blue); }
                return _blue;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.BlueViolet"/>
        /// </summary>
        public static Brush BlueViolet
        {
            get
            {
                // The branch only stores the brush. The return below reads the field in both the
                // cached and the freshly built case, so there is one exit path and it always
                // returns what the cache holds.
                if (_blueviolet == null) { _blueviolet = new SolidBrush(Palette.BlueViolet); }
                return _blueviolet;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Brown"/>
        /// </summary>
        public static Brush Brown
        {
            get
            {
                // _brown is private and the class is not partial, so only this getter fills it and
                // only Dispose clears it. Nothing outside the class can swap the brush that Brown
                // returns.
                if (_brown == null) { _brown = new SolidBrush(Palette.Brown); }
                return _brown;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.BurlyWood"/>
        /// </summary>
        public static Brush BurlyWood
        {
            get
            {
                // A reference taken before Brushes.Dispose and one taken after it are different
                // objects. The first points at the brush Dispose released; the second points at
                // the brush this branch built once the field was null again.
                if (_burlywood == null) { _burlywood = new SolidBrush(Palette.BurlyWood); }
                return _burlywood;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.CadetBlue"/>
        /// </summary>
        public static Brush CadetBlue
        {
            get
            {
                // A non-null field is taken to mean a usable brush exists. That is why Dispose
                // sets the field back to null rather than leaving the released object in place;
                // otherwise this test would stay false and the released brush would keep being
                // returned.
                if (_cadetblue == null) { _cadetblue = new SolidBrush(Palette.CadetBlue); }
                return _cadetblue;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Chartreuse"/>
        /// </summary>
        public static Brush Chartreuse
        {
            get
            {
                // Palette here is the alias declared at the top of the namespace for
                // Melmedex.Utilities.Palette. Every property in the class reads its color from
                // that one type.
                if (_chartreuse == null) { _chartreuse = new SolidBrush(Palette.Chartreuse); }
                return _chartreuse;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Chocolate"/>
        /// </summary>
        public static Brush Chocolate
        {
            get
            {
                // Example: two drawing routines both use Chocolate. The first read builds and
                // stores the brush, and the second gets that same stored brush, so one object
                // serves both.
                if (_chocolate == null) { _chocolate = new SolidBrush(Palette.Chocolate); }
                return _chocolate;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Coral"/>
        /// </summary>
        public static Brush Coral
        {
            get
            {
                // Because the brush is made on demand, the cost of constructing it falls on the
                // first reader of Coral rather than on loading the class.
                if (_coral == null) { _coral = new SolidBrush(Palette.Coral); }
                return _coral;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.CornflowerBlue"/>
        /// </summary>
        public static Brush CornflowerBlue
        {
            get
            {
                // No static constructor or field initializer sets _cornflowerblue. Its default
                // value of null is what sends the first read into this branch.
                if (_cornflowerblue == null) { _cornflowerblue = new SolidBrush(Palette.CornflowerBlue); }
                return _cornflowerblue;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Cornsilk"/>
        /// </summary>
        public static Brush Cornsilk
        {
            get
            {
                // Brush is compared with null and set to null, so it is a reference type. A caller
                // that keeps the result holds a reference to the cached object, not a copy. After
                // Dispose, that reference still points at the released brush.
                if (_cornsilk == null) { _cornsilk = new SolidBrush(Palette.Cornsilk); }
                return _cornsilk;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Crimson"/>
        /// </summary>
        public static Brush Crimson
        {
            get
            {
                // Between properties, only the field name and the Palette member change. Keeping
                // the test and the assignment on one line makes a mismatch easy to spot, such as a
                // getter pointing at another color's field.
                if (_crimson == null) { _crimson = new SolidBrush(Palette.Crimson); }
                return _crimson;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Cyan"/>
        /// </summary>
        public static Brush Cyan
        {
            get
            {
                // Cyan and Aqua are separate properties with separate fields. Even if their
                // Palette values were equal, they would cache two distinct brush objects, and
                // comparing them by reference gives false.
                if (_cyan == null) { _cyan = new SolidBrush(Palette.Cyan); }
                return _cyan;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.DarkBlue"/>
        /// </summary>
        public static Brush DarkBlue
        {
            get
            {
                // Example: a program reads only DarkBlue and Blue. Two brushes are built and
                // stored in _darkblue and _blue, and every other field stays null until its own
                // property is read.
                if (_darkblue == null) { _darkblue = new SolidBrush(Palette.DarkBlue); }
                return _darkblue;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.DarkCyan"/>
        /// </summary>
        public static Brush DarkCyan
        {
            get
            {
                // A new object appears here only after Dispose has emptied the field. So comparing
                // this result by reference with one taken earlier shows whether the brush has been
                // rebuilt in between.
                if (_darkcyan == null) { _darkcyan = new SolidBrush(Palette.DarkCyan); }
                return _darkcyan;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.DarkGoldenrod"/>
        /// </summary>
        public static Brush DarkGoldenrod
        {
            get
            {
                // The test looks at nothing but null and never compares the stored brush with
                // Palette.DarkGoldenrod. The brush keeps the color it was built with until Dispose
                // empties the field.
                if (_darkgoldenrod == null) { _darkgoldenrod = new SolidBrush(Palette.DarkGoldenrod); }
                return _darkgoldenrod;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.DarkGray"/>
        /// </summary>
        public static Brush DarkGray
        {
            get
            {
                // Brushes owns _darkgray: the brush is made here and ended in Dispose. Dispose is
                // internal, so only code in the same assembly can empty this cache.
                if (_darkgray == null) { _darkgray = new SolidBrush(Palette.DarkGray); }
                return _darkgray;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.DarkGreen"/>
        /// </summary>
        public static Brush DarkGreen
        {
            get
            {
                // A caller that needs DarkGreen after a Brushes.Dispose call must read the
                // property again instead of reusing a reference it kept. That kept reference
                // points at a released brush.
                if (_darkgreen == null) { _darkgreen = new SolidBrush(Palette.DarkGreen); }
                return _darkgreen;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.DarkKhaki"/>
        /// </summary>
        public static Brush DarkKhaki
        {
            get
            {
                // With no Dispose in between, n reads of DarkKhaki construct exactly one brush.
                // The first read builds it, and reads two to n only return it.
                if (_darkkhaki == null) { _darkkhaki = new SolidBrush(Palette.DarkKhaki); }
                return _darkkhaki;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.DarkMagenta"/>
        /// </summary>
        public static Brush DarkMagenta
        {
            get
            {
                // On a first read the steps run in this order: the Palette color is fetched, the
                // brush is constructed, the field is set, and only then is anything returned.
                if (_darkmagenta == null) { _darkmagenta = new SolidBrush(Palette.DarkMagenta); }
                return _darkmagenta;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.DarkOliveGreen"/>
        /// </summary>
        public static Brush DarkOliveGreen
        {
            get
            {
                // Once the brush exists, a read of DarkOliveGreen costs a null comparison and a
                // field load, with no allocation.
                if (_darkolivegreen == null) { _darkolivegreen = new SolidBrush(Palette.DarkOliveGreen); }
                return _darkolivegreen;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.DarkOrange"/>
        /// </summary>
        public static Brush DarkOrange
        {
            get
            {
                // Example after a release: Dispose sets _darkorange to null, so this test is true
                // again. The branch then builds a new brush from whatever Palette.DarkOrange
                // yields at that moment.
                if (_darkorange == null) { _darkorange = new SolidBrush(Palette.DarkOrange); }
                return _darkorange;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.DarkOrchid"/>
        /// </summary>
        public static Brush DarkOrchid
        {
            get
            {
                // The property has a getter and no setter, so callers cannot put their own brush
                // in the cache. The field changes only through this assignment and the reset in
                // Dispose.
                if (_darkorchid == null) { _darkorchid = new SolidBrush(Palette.DarkOrchid); }
                return _darkorchid;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.DarkRed"/>
        /// </summary>
        public static Brush DarkRed
        {
            get
            {
                // Every property repeats this same shape. A change to how brushes are built, for
                // example extra SolidBrush arguments, has to be made in each getter, not in one
                // shared place.
                if (_darkred == null) { _darkred = new SolidBrush(Palette.DarkRed); }
                return _darkred;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.DarkSalmon"/>
        /// </summary>
        public static Brush DarkSalmon
        {
            get
            {
                // Reading DarkSalmon never releases or replaces a stored brush. Replacement
                // happens only after Dispose has set the field to null and a later read runs this
                // branch.
                if (_darksalmon == null) { _darksalmon = new SolidBrush(Palette.DarkSalmon); }
                return _darksalmon;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.DarkSeaGreen"/>
        /// </summary>
        public static Brush DarkSeaGreen
        {
            get
            {
                // A null field here means either that DarkSeaGreen has not been read yet or that
                // Dispose ran after it was read. Both cases are handled the same way, by building
                // a new brush.
                if (_darkseagreen == null) { _darkseagreen = new SolidBrush(Palette.DarkSeaGreen); }
                return _darkseagreen;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.DarkSlateBlue"/>
        /// </summary>
        public static Brush DarkSlateBlue
        {
            get
            {
                // Example: read DarkSlateBlue and then DarkSlateGray. The two fields fill
                // independently, and a later Dispose releases both because each has its own block
                // there.
                if (_darkslateblue == null) { _darkslateblue = new SolidBrush(Palette.DarkSlateBlue); }
                return _darkslateblue;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.DarkSlateGray"/>
        /// </summary>
        public static Brush DarkSlateGray
        {
            get
            {
                // At most one brush per color is held at a time. A new one is built only when the
                // field is empty, and the previous one was released by Dispose before the field
                // was emptied.
                if (_darkslategray == null) { _darkslategray = new SolidBrush(Palette.DarkSlateGray); }
                return _darkslategray;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.DarkTurquoise"/>
        /// </summary>
        public static Brush DarkTurquoise
        {
            get
            {
                // After Dispose every color starts over. The first read of DarkTurquoise builds
                // again, whether or not any other color has been read since.
                if (_darkturquoise == null) { _darkturquoise = new SolidBrush(Palette.DarkTurquoise); }
                return _darkturquoise;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.DarkViolet"/>
        /// </summary>
        public static Brush DarkViolet
        {
            get
            {
                // The properties are static members of a static class, so Brushes.DarkViolet is
                // read without creating any object. The cached brush is the same for every part of
                // the program that reads it.
                if (_darkviolet == null) { _darkviolet = new SolidBrush(Palette.DarkViolet); }
                return _darkviolet;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.DeepPink"/>
        /// </summary>
        public static Brush DeepPink
        {
            get
            {
                // The static field keeps the cached brush reachable, so it is not garbage
                // collected while cached, even if every caller has dropped its reference. Only
                // Dispose ends that, by releasing the brush and clearing the field.
                if (_deeppink == null) { _deeppink = new SolidBrush(Palette.DeepPink); }
                return _deeppink;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.DeepSkyBlue"/>
        /// </summary>
        public static Brush DeepSkyBlue
        {
            get
            {
                // The getter hands out the stored object itself and does not wrap or clone it. Any
                // reader of DeepSkyBlue receives exactly what _deepskyblue holds.
                if (_deepskyblue == null) { _deepskyblue = new SolidBrush(Palette.DeepSkyBlue); }
                return _deepskyblue;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.DimGray"/>
        /// </summary>
        public static Brush DimGray
        {
            get
            {
                // The property takes no arguments. The only input to the brush is Palette.DimGray,
                // read at build time.
                if (_dimgray == null) { _dimgray = new SolidBrush(Palette.DimGray); }
                return _dimgray;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.DodgerBlue"/>
        /// </summary>
        public static Brush DodgerBlue
        {
            get
            {
                // No getter reads another property or calls Dispose. Reading DodgerBlue has no
                // effect on any other color, and there is no required order among the properties.
                if (_dodgerblue == null) { _dodgerblue = new SolidBrush(Palette.DodgerBlue); }
                return _dodgerblue;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Firebrick"/>
        /// </summary>
        public static Brush Firebrick
        {
            get
            {
                // The property, the field and the Palette member must all name the same color. If
                // this line used another color's field, for example _fuchsia, Firebrick would
                // return whatever brush Fuchsia had cached.
                if (_firebrick == null) { _firebrick = new SolidBrush(Palette.Firebrick); }
                return _firebrick;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.FloralWhite"/>
        /// </summary>
        public static Brush FloralWhite
        {
            get
            {
                // Example: read FloralWhite three times, call Dispose, then read it twice more.
                // Two brushes are constructed in total, one before the release and one after it.
                if (_floralwhite == null) { _floralwhite = new SolidBrush(Palette.FloralWhite); }
                return _floralwhite;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.ForestGreen"/>
        /// </summary>
        public static Brush ForestGreen
        {
            get
            {
                // The field is assigned only after construction completes. A failed construction
                // leaves the cache unchanged, so a half-built ForestGreen brush is never stored in
                // the field.
                if (_forestgreen == null) { _forestgreen = new SolidBrush(Palette.ForestGreen); }
                return _forestgreen;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Fuchsia"/>
        /// </summary>
        public static Brush Fuchsia
        {
            get
            {
                // Fuchsia and Magenta each have their own field. Reading one does not fill the
                // other, and Dispose releases them in separate blocks.
                if (_fuchsia == null) { _fuchsia = new SolidBrush(Palette.Fuchsia); }
                return _fuchsia;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Gainsboro"/>
        /// </summary>
        public static Brush Gainsboro
        {
            get
            {
                // Reading every color once builds one brush per property. A Dispose afterwards
                // releases every one of them, since each field has a matching block there.
                if (_gainsboro == null) { _gainsboro = new SolidBrush(Palette.Gainsboro); }
                return _gainsboro;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.GhostWhite"/>
        /// </summary>
        public static Brush GhostWhite
        {
            get
            {
                // Between a Dispose call and the next read of GhostWhite, this class holds no
                // brush for the color at all.
                if (_ghostwhite == null) { _ghostwhite = new SolidBrush(Palette.GhostWhite); }
                return _ghostwhite;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Gold"/>
        /// </summary>
        public static Brush Gold
        {
            get
            {
                // Gold and Goldenrod are separate entries with separate fields, so the similar
                // names do not share a brush.
                if (_gold == null) { _gold = new SolidBrush(Palette.Gold); }
                return _gold;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Goldenrod"/>
        /// </summary>
        public static Brush Goldenrod
        {
            get
            {
                // Example: read Goldenrod, call Dispose twice, then read Goldenrod. The second
                // Dispose finds the field already null and does nothing, and the final read builds
                // one new brush.
                if (_goldenrod == null) { _goldenrod = new SolidBrush(Palette.Goldenrod); }
                return _goldenrod;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Gray"/>
        /// </summary>
        public static Brush Gray
        {
            get
            {
                // Gray, DarkGray, DimGray, LightGray and SlateGray each keep their own field. None
                // of them reuses another's brush.
                if (_gray == null) { _gray = new SolidBrush(Palette.Gray); }
                return _gray;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Green"/>
        /// </summary>
        public static Brush Green
        {
            get
            {
                // The created brush has no timeout or usage limit. It stays in the field until
                // Dispose empties it.
                if (_green == null) { _green = new SolidBrush(Palette.Green); }
                return _green;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.GreenYellow"/>
        /// </summary>
        public static Brush GreenYellow
        {
            get
            {
                if (_greenyellow == null) { _greenyellow = new SolidBrush(Palette.GreenYellow); }
                return _greenyellow;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Honeydew"/>
        /// </summary>
        public static Brush Honeydew
        {
            get
            {
                // Loading the Brushes type builds no brushes, because nothing runs until a
                // property is read. Apart from reads that threw, the number of cached brushes
                // equals the number of distinct colors read since start-up or the last Dispose.
                if (_honeydew == null) { _honeydew = new SolidBrush(Palette.Honeydew); }
                return _honeydew;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.HotPink"/>
        /// </summary>
        public static Brush HotPink
        {
            get
            {
                if (_hotpink == null) { _hotpink = new SolidBrush(Palette.HotPink); }
                return _hotpink;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.IndianRed"/>
        /// </summary>
        public static Brush IndianRed
        {
            get
            {
                // Example: a routine reads IndianRed in a loop of 100 iterations. The first
                // iteration builds the brush, and the other 99 take the stored one.
                if (_indianred == null) { _indianred = new SolidBrush(Palette.IndianRed); }
                return _indianred;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Indigo"/>
        /// </summary>
        public static Brush Indigo
        {
            get
            {
                if (_indigo == null) { _indigo = new SolidBrush(Palette.Indigo); }
                return _indigo;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Ivory"/>
        /// </summary>
        public static Brush Ivory
        {
            get
            {
                if (_ivory == null) { _ivory = new SolidBrush(Palette.Ivory); }
                return _ivory;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Khaki"/>
        /// </summary>
        public static Brush Khaki
        {
            get
            {
                // Khaki and DarkKhaki are cached separately. Emptying the cache releases each of
                // them through its own block in Dispose.
                if (_khaki == null) { _khaki = new SolidBrush(Palette.Khaki); }
                return _khaki;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Lavender"/>
        /// </summary>
        public static Brush Lavender
        {
            get
            {
                if (_lavender == null) { _lavender = new SolidBrush(Palette.Lavender); }
                return _lavender;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.LavenderBlush"/>
        /// </summary>
        public static Brush LavenderBlush
        {
            get
            {
                if (_lavenderblush == null) { _lavenderblush = new SolidBrush(Palette.LavenderBlush); }
                return _lavenderblush;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.LawnGreen"/>
        /// </summary>
        public static Brush LawnGreen
        {
            get
            {
                if (_lawngreen == null) { _lawngreen = new SolidBrush(Palette.LawnGreen); }
                return _lawngreen;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.LemonChiffon"/>
        /// </summary>
        public static Brush LemonChiffon
        {
            get
            {
                if (_lemonchiffon == null) { _lemonchiffon = new SolidBrush(Palette.LemonChiffon); }
                return _lemonchiffon;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.LightBlue"/>
        /// </summary>
        public static Brush LightBlue
        {
            get
            {
                if (_lightblue == null) { _lightblue = new SolidBrush(Palette.LightBlue); }
                return _lightblue;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.LightCoral"/>
        /// </summary>
        public static Brush LightCoral
        {
            get
            {
                if (_lightcoral == null) { _lightcoral = new SolidBrush(Palette.LightCoral); }
                return _lightcoral;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.LightCyan"/>
        /// </summary>
        public static Brush LightCyan
        {
            get
            {
                if (_lightcyan == null) { _lightcyan = new SolidBrush(Palette.LightCyan); }
                return _lightcyan;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.LightGoldenrodYellow"/>
        /// </summary>
        public static Brush LightGoldenrodYellow
        {
            get
            {
                // The longest name follows the same pattern as the short ones. The field
                // _lightgoldenrodyellow, the property LightGoldenrodYellow and
                // Palette.LightGoldenrodYellow must all refer to the same color.
                if (_lightgoldenrodyellow == null) { _lightgoldenrodyellow = new SolidBrush(Palette.LightGoldenrodYellow); }
                return _lightgoldenrodyellow;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.LightGray"/>
        /// </summary>
        public static Brush LightGray
        {
            get
            {
                // Example: LightGray is read during one screen update and again during the next.
                // With no Dispose in between, both updates use the same brush object.
                if (_lightgray == null) { _lightgray = new SolidBrush(Palette.LightGray); }
                return _lightgray;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.LightGreen"/>
        /// </summary>
        public static Brush LightGreen
        {
            get
            {
                if (_lightgreen == null) { _lightgreen = new SolidBrush(Palette.LightGreen); }
                return _lightgreen;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.LightPink"/>
        /// </summary>
        public static Brush LightPink
        {
            get
            {
                if (_lightpink == null) { _lightpink = new SolidBrush(Palette.LightPink); }
                return _lightpink;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.LightSalmon"/>
        /// </summary>
        public static Brush LightSalmon
        {
            get
            {
                // A reader that gets LightSalmon while the field is set receives the brush built
                // by whichever code read it first.
                if (_lightsalmon == null) { _lightsalmon = new SolidBrush(Palette.LightSalmon); }
                return _lightsalmon;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.LightSeaGreen"/>
        /// </summary>
        public static Brush LightSeaGreen
        {
            get
            {
                if (_lightseagreen == null) { _lightseagreen = new SolidBrush(Palette.LightSeaGreen); }
                return _lightseagreen;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.LightSkyBlue"/>
        /// </summary>
        public static Brush LightSkyBlue
        {
            get
            {
                if (_lightskyblue == null) { _lightskyblue = new SolidBrush(Palette.LightSkyBlue); }
                return _lightskyblue;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.LightSlateGray"/>
        /// </summary>
        public static Brush LightSlateGray
        {
            get
            {
                if (_lightslategray == null) { _lightslategray = new SolidBrush(Palette.LightSlateGray); }
                return _lightslategray;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.LightSteelBlue"/>
        /// </summary>
        public static Brush LightSteelBlue
        {
            get
            {
                if (_lightsteelblue == null) { _lightsteelblue = new SolidBrush(Palette.LightSteelBlue); }
                return _lightsteelblue;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.LightYellow"/>
        /// </summary>
        public static Brush LightYellow
        {
            get
            {
                if (_lightyellow == null) { _lightyellow = new SolidBrush(Palette.LightYellow); }
                return _lightyellow;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Lime"/>
        /// </summary>
        public static Brush Lime
        {
            get
            {
                // Lime and Green are separate properties, so they cache separate brushes even
                // where a caller treats them as interchangeable.
                if (_lime == null) { _lime = new SolidBrush(Palette.Lime); }
                return _lime;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.LimeGreen"/>
        /// </summary>
        public static Brush LimeGreen
        {
            get
            {
                if (_limegreen == null) { _limegreen = new SolidBrush(Palette.LimeGreen); }
                return _limegreen;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Linen"/>
        /// </summary>
        public static Brush Linen
        {
            get
            {
                // Example: Dispose is called before Linen is ever read. Its block in Dispose is
                // skipped, and the first read afterwards builds the brush as usual.
                if (_linen == null) { _linen = new SolidBrush(Palette.Linen); }
                return _linen;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Magenta"/>
        /// </summary>
        public static Brush Magenta
        {
            get
            {
                if (_magenta == null) { _magenta = new SolidBrush(Palette.Magenta); }
                return _magenta;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Maroon"/>
        /// </summary>
        public static Brush Maroon
        {
            get
            {
                // The field is set inside the branch before the return. So by the time the getter
                // returns, _maroon is non-null, and it stays that way until Dispose.
                if (_maroon == null) { _maroon = new SolidBrush(Palette.Maroon); }
                return _maroon;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.MediumAquamarine"/>
        /// </summary>
        public static Brush MediumAquamarine
        {
            get
            {
                if (_mediumaquamarine == null) { _mediumaquamarine = new SolidBrush(Palette.MediumAquamarine); }
                return _mediumaquamarine;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.MediumBlue"/>
        /// </summary>
        public static Brush MediumBlue
        {
            get
            {
                // Reading MediumBlue twice returns one object. Reading MediumBlue and Blue returns
                // two, since the names are separate entries with separate fields.
                if (_mediumblue == null) { _mediumblue = new SolidBrush(Palette.MediumBlue); }
                return _mediumblue;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.MediumOrchid"/>
        /// </summary>
        public static Brush MediumOrchid
        {
            get
            {
                if (_mediumorchid == null) { _mediumorchid = new SolidBrush(Palette.MediumOrchid); }
                return _mediumorchid;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.MediumPurple"/>
        /// </summary>
        public static Brush MediumPurple
        {
            get
            {
                if (_mediumpurple == null) { _mediumpurple = new SolidBrush(Palette.MediumPurple); }
                return _mediumpurple;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.MediumSeaGreen"/>
        /// </summary>
        public static Brush MediumSeaGreen
        {
            get
            {
                // If construction for MediumSeaGreen fails on one read, colors cached earlier are
                // unaffected. The failure can only leave this one field null.
                if (_mediumseagreen == null) { _mediumseagreen = new SolidBrush(Palette.MediumSeaGreen); }
                return _mediumseagreen;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.MediumSlateBlue"/>
        /// </summary>
        public static Brush MediumSlateBlue
        {
            get
            {
                if (_mediumslateblue == null) { _mediumslateblue = new SolidBrush(Palette.MediumSlateBlue); }
                return _mediumslateblue;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.MediumSpringGreen"/>
        /// </summary>
        public static Brush MediumSpringGreen
        {
            get
            {
                if (_mediumspringgreen == null) { _mediumspringgreen = new SolidBrush(Palette.MediumSpringGreen); }
                return _mediumspringgreen;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.MediumTurquoise"/>
        /// </summary>
        public static Brush MediumTurquoise
        {
            get
            {
                if (_mediumturquoise == null) { _mediumturquoise = new SolidBrush(Palette.MediumTurquoise); }
                return _mediumturquoise;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.MediumVioletRed"/>
        /// </summary>
        public static Brush MediumVioletRed
        {
            get
            {
                if (_mediumvioletred == null) { _mediumvioletred = new SolidBrush(Palette.MediumVioletRed); }
                return _mediumvioletred;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.MidnightBlue"/>
        /// </summary>
        public static Brush MidnightBlue
        {
            get
            {
                if (_midnightblue == null) { _midnightblue = new SolidBrush(Palette.MidnightBlue); }
                return _midnightblue;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.MintCream"/>
        /// </summary>
        public static Brush MintCream
        {
            get
            {
                if (_mintcream == null) { _mintcream = new SolidBrush(Palette.MintCream); }
                return _mintcream;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.MistyRose"/>
        /// </summary>
        public static Brush MistyRose
        {
            get
            {
                // This getter is the only path that creates MistyRose, and Dispose is the only one
                // that releases it. Code that wants a fresh brush gets one through Dispose
                // followed by a read, which empties every color at once.
                if (_mistyrose == null) { _mistyrose = new SolidBrush(Palette.MistyRose); }
                return _mistyrose;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Moccasin"/>
        /// </summary>
        public static Brush Moccasin
        {
            get
            {
                if (_moccasin == null) { _moccasin = new SolidBrush(Palette.Moccasin); }
                return _moccasin;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.NavajoWhite"/>
        /// </summary>
        public static Brush NavajoWhite
        {
            get
            {
                if (_navajowhite == null) { _navajowhite = new SolidBrush(Palette.NavajoWhite); }
                return _navajowhite;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Navy"/>
        /// </summary>
        public static Brush Navy
        {
            get
            {
                // Navy costs nothing until its first read and a field load after that. In
                // exchange, the brush stays alive until Dispose, even if Navy is never used again.
                if (_navy == null) { _navy = new SolidBrush(Palette.Navy); }
                return _navy;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.OldLace"/>
        /// </summary>
        public static Brush OldLace
        {
            get
            {
                if (_oldlace == null) { _oldlace = new SolidBrush(Palette.OldLace); }
                return _oldlace;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Olive"/>
        /// </summary>
        public static Brush Olive
        {
            get
            {
                if (_olive == null) { _olive = new SolidBrush(Palette.Olive); }
                return _olive;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.OliveDrab"/>
        /// </summary>
        public static Brush OliveDrab
        {
            get
            {
                if (_olivedrab == null) { _olivedrab = new SolidBrush(Palette.OliveDrab); }
                return _olivedrab;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Orange"/>
        /// </summary>
        public static Brush Orange
        {
            get
            {
                if (_orange == null) { _orange = new SolidBrush(Palette.Orange); }
                return _orange;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.OrangeRed"/>
        /// </summary>
        public static Brush OrangeRed
        {
            get
            {
                // Orange and OrangeRed are independent entries. Reading OrangeRed fills only
                // _orangered and leaves _orange as it was.
                if (_orangered == null) { _orangered = new SolidBrush(Palette.OrangeRed); }
                return _orangered;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Orchid"/>
        /// </summary>
        public static Brush Orchid
        {
            get
            {
                if (_orchid == null) { _orchid = new SolidBrush(Palette.Orchid); }
                return _orchid;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.PaleGoldenrod"/>
        /// </summary>
        public static Brush PaleGoldenrod
        {
            get
            {
                if (_palegoldenrod == null) { _palegoldenrod = new SolidBrush(Palette.PaleGoldenrod); }
                return _palegoldenrod;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.PaleGreen"/>
        /// </summary>
        public static Brush PaleGreen
        {
            get
            {
                if (_palegreen == null) { _palegreen = new SolidBrush(Palette.PaleGreen); }
                return _palegreen;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.PaleTurquoise"/>
        /// </summary>
        public static Brush PaleTurquoise
        {
            get
            {
                if (_paleturquoise == null) { _paleturquoise = new SolidBrush(Palette.PaleTurquoise); }
                return _paleturquoise;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.PaleVioletRed"/>
        /// </summary>
        public static Brush PaleVioletRed
        {
            get
            {
                if (_palevioletred == null) { _palevioletred = new SolidBrush(Palette.PaleVioletRed); }
                return _palevioletred;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.PapayaWhip"/>
        /// </summary>
        public static Brush PapayaWhip
        {
            get
            {
                if (_papayawhip == null) { _papayawhip = new SolidBrush(Palette.PapayaWhip); }
                return _papayawhip;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.PeachPuff"/>
        /// </summary>
        public static Brush PeachPuff
        {
            get
            {
                if (_peachpuff == null) { _peachpuff = new SolidBrush(Palette.PeachPuff); }
                return _peachpuff;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Peru"/>
        /// </summary>
        public static Brush Peru
        {
            get
            {
                if (_peru == null) { _peru = new SolidBrush(Palette.Peru); }
                return _peru;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Pink"/>
        /// </summary>
        public static Brush Pink
        {
            get
            {
                if (_pink == null) { _pink = new SolidBrush(Palette.Pink); }
                return _pink;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Plum"/>
        /// </summary>
        public static Brush Plum
        {
            get
            {
                // Example: Plum is read once at start-up and kept by a caller in its own field.
                // That caller keeps using the cached object, which remains the one this class
                // holds until Brushes.Dispose releases it.
                if (_plum == null) { _plum = new SolidBrush(Palette.Plum); }
                return _plum;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.PowderBlue"/>
        /// </summary>
        public static Brush PowderBlue
        {
            get
            {
                if (_powderblue == null) { _powderblue = new SolidBrush(Palette.PowderBlue); }
                return _powderblue;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Purple"/>
        /// </summary>
        public static Brush Purple
        {
            get
            {
                if (_purple == null) { _purple = new SolidBrush(Palette.Purple); }
                return _purple;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Red"/>
        /// </summary>
        public static Brush Red
        {
            get
            {
                // Worked example: Brushes.Red read twice yields one object, r1. Dispose releases
                // r1 and clears _red. Brushes.Red read again yields r2, a different object, while
                // r1 stays released.
                if (_red == null) { _red = new SolidBrush(Palette.Red); }
                return _red;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.RosyBrown"/>
        /// </summary>
        public static Brush RosyBrown
        {
            get
            {
                if (_rosybrown == null) { _rosybrown = new SolidBrush(Palette.RosyBrown); }
                return _rosybrown;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.RoyalBlue"/>
        /// </summary>
        public static Brush RoyalBlue
        {
            get
            {
                if (_royalblue == null) { _royalblue = new SolidBrush(Palette.RoyalBlue); }
                return _royalblue;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.SaddleBrown"/>
        /// </summary>
        public static Brush SaddleBrown
        {
            get
            {
                // Example: SaddleBrown is never read and Dispose runs twice. Neither call does
                // anything for this color, and no brush is ever built for it.
                if (_saddlebrown == null) { _saddlebrown = new SolidBrush(Palette.SaddleBrown); }
                return _saddlebrown;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Salmon"/>
        /// </summary>
        public static Brush Salmon
        {
            get
            {
                if (_salmon == null) { _salmon = new SolidBrush(Palette.Salmon); }
                return _salmon;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.SandyBrown"/>
        /// </summary>
        public static Brush SandyBrown
        {
            get
            {
                if (_sandybrown == null) { _sandybrown = new SolidBrush(Palette.SandyBrown); }
                return _sandybrown;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.SeaGreen"/>
        /// </summary>
        public static Brush SeaGreen
        {
            get
            {
                // SeaGreen, DarkSeaGreen, LightSeaGreen and MediumSeaGreen are four separate
                // fields. The first read of each builds its own brush.
                if (_seagreen == null) { _seagreen = new SolidBrush(Palette.SeaGreen); }
                return _seagreen;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.SeaShell"/>
        /// </summary>
        public static Brush SeaShell
        {
            get
            {
                if (_seashell == null) { _seashell = new SolidBrush(Palette.SeaShell); }
                return _seashell;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Sienna"/>
        /// </summary>
        public static Brush Sienna
        {
            get
            {
                if (_sienna == null) { _sienna = new SolidBrush(Palette.Sienna); }
                return _sienna;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Silver"/>
        /// </summary>
        public static Brush Silver
        {
            get
            {
                // The brushes live in static fields, so one Dispose call empties the cache for
                // every user of Silver at once, not for a single caller.
                if (_silver == null) { _silver = new SolidBrush(Palette.Silver); }
                return _silver;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.SkyBlue"/>
        /// </summary>
        public static Brush SkyBlue
        {
            get
            {
                if (_skyblue == null) { _skyblue = new SolidBrush(Palette.SkyBlue); }
                return _skyblue;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.SlateBlue"/>
        /// </summary>
        public static Brush SlateBlue
        {
            get
            {
                if (_slateblue == null) { _slateblue = new SolidBrush(Palette.SlateBlue); }
                return _slateblue;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.SlateGray"/>
        /// </summary>
        public static Brush SlateGray
        {
            get
            {
                if (_slategray == null) { _slategray = new SolidBrush(Palette.SlateGray); }
                return _slategray;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Snow"/>
        /// </summary>
        public static Brush Snow
        {
            get
            {
                if (_snow == null) { _snow = new SolidBrush(Palette.Snow); }
                return _snow;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.SpringGreen"/>
        /// </summary>
        public static Brush SpringGreen
        {
            get
            {
                // SpringGreen and MediumSpringGreen keep separate fields, and releasing the cache
                // clears both.
                if (_springgreen == null) { _springgreen = new SolidBrush(Palette.SpringGreen); }
                return _springgreen;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.SteelBlue"/>
        /// </summary>
        public static Brush SteelBlue
        {
            get
            {
                if (_steelblue == null) { _steelblue = new SolidBrush(Palette.SteelBlue); }
                return _steelblue;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Tan"/>
        /// </summary>
        public static Brush Tan
        {
            get
            {
                if (_tan == null) { _tan = new SolidBrush(Palette.Tan); }
                return _tan;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Teal"/>
        /// </summary>
        public static Brush Teal
        {
            get
            {
                // When Teal is read after an earlier attempt threw, the field is still null. This
                // read makes a fresh attempt with the current Palette value.
                if (_teal == null) { _teal = new SolidBrush(Palette.Teal); }
                return _teal;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Thistle"/>
        /// </summary>
        public static Brush Thistle
        {
            get
            {
                if (_thistle == null) { _thistle = new SolidBrush(Palette.Thistle); }
                return _thistle;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Tomato"/>
        /// </summary>
        public static Brush Tomato
        {
            get
            {
                // Tomato is never built as a side effect of another property; only this branch
                // creates it.
                if (_tomato == null) { _tomato = new SolidBrush(Palette.Tomato); }
                return _tomato;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Transparent"/>
        /// </summary>
        public static Brush Transparent
        {
            get
            {
                // Transparent is built exactly like the other colors, with no special case.
                // Whatever Palette.Transparent holds becomes the brush color.
                if (_transparent == null) { _transparent = new SolidBrush(Palette.Transparent); }
                return _transparent;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Turquoise"/>
        /// </summary>
        public static Brush Turquoise
        {
            get
            {
                if (_turquoise == null) { _turquoise = new SolidBrush(Palette.Turquoise); }
                return _turquoise;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Violet"/>
        /// </summary>
        public static Brush Violet
        {
            get
            {
                // Violet, DarkViolet, BlueViolet, MediumVioletRed and PaleVioletRed each keep
                // their own brush.
                if (_violet == null) { _violet = new SolidBrush(Palette.Violet); }
                return _violet;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Wheat"/>
        /// </summary>
        public static Brush Wheat
        {
            get
            {
                if (_wheat == null) { _wheat = new SolidBrush(Palette.Wheat); }
                return _wheat;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.White"/>
        /// </summary>
        public static Brush White
        {
            get
            {
                // White and WhiteSmoke keep separate fields. A caller that needs both gets two
                // brushes, each built on its own first read.
                if (_white == null) { _white = new SolidBrush(Palette.White); }
                return _white;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.WhiteSmoke"/>
        /// </summary>
        public static Brush WhiteSmoke
        {
            get
            {
                if (_whitesmoke == null) { _whitesmoke = new SolidBrush(Palette.WhiteSmoke); }
                return _whitesmoke;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.Yellow"/>
        /// </summary>
        public static Brush Yellow
        {
            get
            {
                if (_yellow == null) { _yellow = new SolidBrush(Palette.Yellow); }
                return _yellow;
            }
        }

        /// <summary>
        /// Brush of color <see cref="System.Drawing.Color.YellowGreen"/>
        /// </summary>
        public static Brush YellowGreen
        {
            get
            {
                // YellowGreen's field is the last one declared and the last one released in
                // Dispose. As with the others, the property, the field and the release block
                // belong together.
                if (_yellowgreen == null) { _yellowgreen = new SolidBrush(Palette.YellowGreen); }
                return _yellowgreen;
            }
        }

        /// <summary>
        /// Empties the whole cache, one block per field, in the same alphabetical order as the
        /// properties. Each block releases a brush that was built, then sets the field to null, so
        /// the matching property builds a new brush on its next read. Fields that are already null
        /// are skipped, so calling this before any read or twice in a row does nothing for them.
        /// Brushes handed out earlier are released even if callers still hold them, so this belongs
        /// at a point where nothing still draws with the cached brushes.
        /// </summary>
        internal static void Dispose()
        {
            // Only brushes that were actually built are released. If AliceBlue has not been read
            // since the last call, _aliceblue is null and this block is skipped.
            if(_aliceblue != null)
            {
                _aliceblue.Dispose();
                // Clearing the field makes the AliceBlue getter build a new brush on its next read
                // instead of returning the one just released.
                _aliceblue = null;
            }
            if(_antiquewhite != null)
            {
                // The brush is released before the reference is dropped. Clearing the field first
                // would lose the only reference this class keeps and leave the brush unreleased.
                _antiquewhite.Dispose();
                _antiquewhite = null;
            }
            // No block depends on another, so their order matters only if a release throws. The
            // fields handled after the failing block keep their brushes.
            if(_aqua != null)
            {
                _aqua.Dispose();
                _aqua = null;
            }
            if(_aquamarine != null)
            {
                _aquamarine.Dispose();
                _aquamarine = null;
            }
            if(_azure != null)
            {
                _azure.Dispose();
                _azure = null;
            }
            if(_beige != null)
            {
                _beige.Dispose();
                _beige = null;
            }
            if(_bisque != null)
            {
                _bisque.Dispose();
                _bisque = null;
            }
            // Example: only Black and White were read. This block and the White block release two
            // brushes, and every other test is false.
            if(_black != null)
            {
                _black.Dispose();
                _black = null;
            }
            if(_blanchedalmond != null)
            {
                _blanchedalmond.Dispose();
                _blanchedalmond = null;
            }
            if(_blue != null)
            {
                _blue.Dispose();
                _blue = null;
            }
            if(_blueviolet != null)
            {
                _blueviolet.Dispose();
                _blueviolet = null;
            }
            if(_brown != null)
            {
                _brown.Dispose();
                _brown = null;
            }
            if(_burlywood != null)
            {
                _burlywood.Dispose();
                _burlywood = null;
            }
            if(_cadetblue != null)
            {
                _cadetblue.Dispose();
                _cadetblue = null;
            }
            // If _chartreuse.Dispose throws, the next line is not reached. The field then still
            // refers to that brush, and the Chartreuse getter keeps returning it.
            if(_chartreuse != null)
            {
                _chartreuse.Dispose();
                _chartreuse = null;
            }
            if(_chocolate != null)
            {
                _chocolate.Dispose();
                _chocolate = null;
            }
            if(_coral != null)
            {
                _coral.Dispose();
                _coral = null;
            }
            if(_cornflowerblue != null)
            {
                _cornflowerblue.Dispose();
                _cornflowerblue = null;
            }
            if(_cornsilk != null)
            {
                _cornsilk.Dispose();
                _cornsilk = null;
            }
            if(_crimson != null)
            {
                _crimson.Dispose();
                _crimson = null;
            }
            if(_cyan != null)
            {
                _cyan.Dispose();
                _cyan = null;
            }
            // A second call to Brushes.Dispose with no reads in between finds this field null, as
            // it finds every other, and does nothing.
            if(_darkblue != null)
            {
                _darkblue.Dispose();
                _darkblue = null;
            }
            if(_darkcyan != null)
            {
                _darkcyan.Dispose();
                _darkcyan = null;
            }
            if(_darkgoldenrod != null)
            {
                _darkgoldenrod.Dispose();
                _darkgoldenrod = null;
            }
            if(_darkgray != null)
            {
                _darkgray.Dispose();
                _darkgray = null;
            }
            if(_darkgreen != null)
            {
                _darkgreen.Dispose();
                _darkgreen = null;
            }
            if(_darkkhaki != null)
            {
                _darkkhaki.Dispose();
                _darkkhaki = null;
            }
            if(_darkmagenta != null)
            {
                _darkmagenta.Dispose();
                _darkmagenta = null;
            }
            if(_darkolivegreen != null)
            {
                _darkolivegreen.Dispose();
                _darkolivegreen = null;
            }
            if(_darkorange != null)
            {
                _darkorange.Dispose();
                _darkorange = null;
            }
            // Releasing DarkOrchid has no effect on whether any other color is released; each
            // block tests only its own field.
            if(_darkorchid != null)
            {
                _darkorchid.Dispose();
                _darkorchid = null;
            }
            if(_darkred != null)
            {
                _darkred.Dispose();
                _darkred = null;
            }
            if(_darksalmon != null)
            {
                _darksalmon.Dispose();
                _darksalmon = null;
            }
            if(_darkseagreen != null)
            {
                _darkseagreen.Dispose();
                _darkseagreen = null;
            }
            if(_darkslateblue != null)
            {
                _darkslateblue.Dispose();
                _darkslateblue = null;
            }
            if(_darkslategray != null)
            {
                _darkslategray.Dispose();
                _darkslategray = null;
            }
            if(_darkturquoise != null)
            {
                _darkturquoise.Dispose();
                _darkturquoise = null;
            }
            if(_darkviolet != null)
            {
                _darkviolet.Dispose();
                _darkviolet = null;
            }
            if(_deeppink != null)
            {
                _deeppink.Dispose();
                _deeppink = null;
            }
            // Each block mirrors one field declared below. A field without a block here would
            // never be released by this method.
            if(_deepskyblue != null)
            {
                _deepskyblue.Dispose();
                _deepskyblue = null;
            }
            if(_dimgray != null)
            {
                _dimgray.Dispose();
                _dimgray = null;
            }
            if(_dodgerblue != null)
            {
                _dodgerblue.Dispose();
                _dodgerblue = null;
            }
            if(_firebrick != null)
            {
                _firebrick.Dispose();
                _firebrick = null;
            }
            if(_floralwhite != null)
            {
                _floralwhite.Dispose();
                _floralwhite = null;
            }
            if(_forestgreen != null)
            {
                _forestgreen.Dispose();
                _forestgreen = null;
            }
            if(_fuchsia != null)
            {
                _fuchsia.Dispose();
                _fuchsia = null;
            }
            if(_gainsboro != null)
            {
                _gainsboro.Dispose();
                _gainsboro = null;
            }
            if(_ghostwhite != null)
            {
                _ghostwhite.Dispose();
                _ghostwhite = null;
            }
            // Gold's brush is released here even if some caller still holds it. From then on that
            // caller's reference points at a released brush, while Brushes.Gold builds a new one.
            if(_gold != null)
            {
                _gold.Dispose();
                _gold = null;
            }
            if(_goldenrod != null)
            {
                _goldenrod.Dispose();
                _goldenrod = null;
            }
            if(_gray != null)
            {
                _gray.Dispose();
                _gray = null;
            }
            if(_green != null)
            {
                _green.Dispose();
                _green = null;
            }
            if(_greenyellow != null)
            {
                _greenyellow.Dispose();
                _greenyellow = null;
            }
            if(_honeydew != null)
            {
                _honeydew.Dispose();
                _honeydew = null;
            }
            if(_hotpink != null)
            {
                _hotpink.Dispose();
                _hotpink = null;
            }
            if(_indianred != null)
            {
                _indianred.Dispose();
                _indianred = null;
            }
            if(_indigo != null)
            {
                _indigo.Dispose();
                _indigo = null;
            }
            if(_ivory != null)
            {
                _ivory.Dispose();
                _ivory = null;
            }
            if(_khaki != null)
            {
                _khaki.Dispose();
                _khaki = null;
            }
            if(_lavender != null)
            {
                _lavender.Dispose();
                _lavender = null;
            }
            if(_lavenderblush != null)
            {
                _lavenderblush.Dispose();
                _lavenderblush = null;
            }
            if(_lawngreen != null)
            {
                _lawngreen.Dispose();
                _lawngreen = null;
            }
            if(_lemonchiffon != null)
            {
                _lemonchiffon.Dispose();
                _lemonchiffon = null;
            }
            if(_lightblue != null)
            {
                _lightblue.Dispose();
                _lightblue = null;
            }
            if(_lightcoral != null)
            {
                _lightcoral.Dispose();
                _lightcoral = null;
            }
            if(_lightcyan != null)
            {
                _lightcyan.Dispose();
                _lightcyan = null;
            }
            if(_lightgoldenrodyellow != null)
            {
                _lightgoldenrodyellow.Dispose();
                _lightgoldenrodyellow = null;
            }
            // The null test also covers brushes that were released by an earlier Dispose and not
            // read again since. Their fields are null, so they are skipped.
            if(_lightgray != null)
            {
                _lightgray.Dispose();
                _lightgray = null;
            }
            if(_lightgreen != null)
            {
                _lightgreen.Dispose();
                _lightgreen = null;
            }
            if(_lightpink != null)
            {
                _lightpink.Dispose();
                _lightpink = null;
            }
            if(_lightsalmon != null)
            {
                _lightsalmon.Dispose();
                _lightsalmon = null;
            }
            if(_lightseagreen != null)
            {
                _lightseagreen.Dispose();
                _lightseagreen = null;
            }
            if(_lightskyblue != null)
            {
                _lightskyblue.Dispose();
                _lightskyblue = null;
            }
            if(_lightslategray != null)
            {
                _lightslategray.Dispose();
                _lightslategray = null;
            }
            if(_lightsteelblue != null)
            {
                _lightsteelblue.Dispose();
                _lightsteelblue = null;
            }
            if(_lightyellow != null)
            {
                _lightyellow.Dispose();
                _lightyellow = null;
            }
            // Dispose is called on the cached object itself, the same object every reader of Lime
            // received.
            if(_lime != null)
            {
                _lime.Dispose();
                _lime = null;
            }
            if(_limegreen != null)
            {
                _limegreen.Dispose();
                _limegreen = null;
            }
            if(_linen != null)
            {
                _linen.Dispose();
                _linen = null;
            }
            if(_magenta != null)
            {
                _magenta.Dispose();
                _magenta = null;
            }
            if(_maroon != null)
            {
                _maroon.Dispose();
                _maroon = null;
            }
            if(_mediumaquamarine != null)
            {
                _mediumaquamarine.Dispose();
                _mediumaquamarine = null;
            }
            if(_mediumblue != null)
            {
                _mediumblue.Dispose();
                _mediumblue = null;
            }
            if(_mediumorchid != null)
            {
                _mediumorchid.Dispose();
                _mediumorchid = null;
            }
            if(_mediumpurple != null)
            {
                _mediumpurple.Dispose();
                _mediumpurple = null;
            }
            // Example: MediumSeaGreen read, Dispose, MediumSeaGreen read, Dispose. Each Dispose
            // releases one brush, the one built by the read just before it.
            if(_mediumseagreen != null)
            {
                _mediumseagreen.Dispose();
                _mediumseagreen = null;
            }
            if(_mediumslateblue != null)
            {
                _mediumslateblue.Dispose();
                _mediumslateblue = null;
            }
            if(_mediumspringgreen != null)
            {
                _mediumspringgreen.Dispose();
                _mediumspringgreen = null;
            }
            if(_mediumturquoise != null)
            {
                _mediumturquoise.Dispose();
                _mediumturquoise = null;
            }
            if(_mediumvioletred != null)
            {
                _mediumvioletred.Dispose();
                _mediumvioletred = null;
            }
            if(_midnightblue != null)
            {
                _midnightblue.Dispose();
                _midnightblue = null;
            }
            if(_mintcream != null)
            {
                _mintcream.Dispose();
                _mintcream = null;
            }
            if(_mistyrose != null)
            {
                _mistyrose.Dispose();
                _mistyrose = null;
            }
            if(_moccasin != null)
            {
                _moccasin.Dispose();
                _moccasin = null;
            }
            if(_navajowhite != null)
            {
                _navajowhite.Dispose();
                _navajowhite = null;
            }
            // Releasing Navy and clearing _navy together keep the field and the property
            // consistent after this method returns: the cache is empty, and the next read builds a
            // new brush.
            if(_navy != null)
            {
                _navy.Dispose();
                _navy = null;
            }
            if(_oldlace != null)
            {
                _oldlace.Dispose();
                _oldlace = null;
            }
            if(_olive != null)
            {
                _olive.Dispose();
                _olive = null;
            }
            if(_olivedrab != null)
            {
                _olivedrab.Dispose();
                _olivedrab = null;
            }
            if(_orange != null)
            {
                _orange.Dispose();
                _orange = null;
            }
            if(_orangered != null)
            {
                _orangered.Dispose();
                _orangered = null;
            }
            if(_orchid != null)
            {
                _orchid.Dispose();
                _orchid = null;
            }
            if(_palegoldenrod != null)
            {
                _palegoldenrod.Dispose();
                _palegoldenrod = null;
            }
            if(_palegreen != null)
            {
                _palegreen.Dispose();
                _palegreen = null;
            }
            if(_paleturquoise != null)
            {
                _paleturquoise.Dispose();
                _paleturquoise = null;
            }
            if(_palevioletred != null)
            {
                _palevioletred.Dispose();
                _palevioletred = null;
            }
            if(_papayawhip != null)
            {
                _papayawhip.Dispose();
                _papayawhip = null;
            }
            if(_peachpuff != null)
            {
                _peachpuff.Dispose();
                _peachpuff = null;
            }
            if(_peru != null)
            {
                _peru.Dispose();
                _peru = null;
            }
            if(_pink != null)
            {
                _pink.Dispose();
                _pink = null;
            }
            if(_plum != null)
            {
                _plum.Dispose();
                _plum = null;
            }
            if(_powderblue != null)
            {
                _powderblue.Dispose();
                _powderblue = null;
            }
            if(_purple != null)
            {
                _purple.Dispose();
                _purple = null;
            }
            // Example: Red was read once. This block releases that brush and clears _red, so the
            // next read of Red returns a new object.
            if(_red != null)
            {
                _red.Dispose();
                _red = null;
            }
            if(_rosybrown != null)
            {
                _rosybrown.Dispose();
                _rosybrown = null;
            }
            if(_royalblue != null)
            {
                _royalblue.Dispose();
                _royalblue = null;
            }
            if(_saddlebrown != null)
            {
                _saddlebrown.Dispose();
                _saddlebrown = null;
            }
            if(_salmon != null)
            {
                _salmon.Dispose();
                _salmon = null;
            }
            if(_sandybrown != null)
            {
                _sandybrown.Dispose();
                _sandybrown = null;
            }
            if(_seagreen != null)
            {
                _seagreen.Dispose();
                _seagreen = null;
            }
            if(_seashell != null)
            {
                _seashell.Dispose();
                _seashell = null;
            }
            if(_sienna != null)
            {
                _sienna.Dispose();
                _sienna = null;
            }
            if(_silver != null)
            {
                _silver.Dispose();
                _silver = null;
            }
            if(_skyblue != null)
            {
                _skyblue.Dispose();
                _skyblue = null;
            }
            if(_slateblue != null)
            {
                _slateblue.Dispose();
                _slateblue = null;
            }
            if(_slategray != null)
            {
                _slategray.Dispose();
                _slategray = null;
            }
            if(_snow != null)
            {
                _snow.Dispose();
                _snow = null;
            }
            if(_springgreen != null)
            {
                _springgreen.Dispose();
                _springgreen = null;
            }
            if(_steelblue != null)
            {
                _steelblue.Dispose();
                _steelblue = null;
            }
            if(_tan != null)
            {
                _tan.Dispose();
                _tan = null;
            }
            if(_teal != null)
            {
                _teal.Dispose();
                _teal = null;
            }
            if(_thistle != null)
            {
                _thistle.Dispose();
                _thistle = null;
            }
            if(_tomato != null)
            {
                _tomato.Dispose();
                _tomato = null;
            }
            // Transparent is released the same way as every other color; no block is
            // special-cased.
            if(_transparent != null)
            {
                _transparent.Dispose();
                _transparent = null;
            }
            if(_turquoise != null)
            {
                _turquoise.Dispose();
                _turquoise = null;
            }
            if(_violet != null)
            {
                _violet.Dispose();
                _violet = null;
            }
            if(_wheat != null)
            {
                _wheat.Dispose();
                _wheat = null;
            }
            if(_white != null)
            {
                _white.Dispose();
                _white = null;
            }
            if(_whitesmoke != null)
            {
                _whitesmoke.Dispose();
                _whitesmoke = null;
            }
            if(_yellow != null)
            {
                _yellow.Dispose();
                _yellow = null;
            }
            // This is the last block. When every block has run without an exception, every cache
            // field is null and this class holds no brush.
            if(_yellowgreen != null)
            {
                _yellowgreen.Dispose();
                _yellowgreen = null;
            }
        }

        /// <summary>
        /// Cache slots for the properties above, one per color. A field holds the brush its
        /// property built, or null when that color has not been read since start-up or since the
        /// last Dispose.
        /// </summary>
        private static Brush _aliceblue;
        /// <summary>
        /// There is no initializer, so each field starts as null and the first read of its property
        /// does the building.
        /// </summary>
        private static Brush _antiquewhite;
        private static Brush _aqua;
        private static Brush _aquamarine;
        private static Brush _azure;
        private static Brush _beige;
        private static Brush _bisque;
        /// <summary>
        /// Written only by the Black getter and cleared only by Dispose. The field is private, so
        /// no other code can place a brush here.
        /// </summary>
        private static Brush _black;
        private static Brush _blanchedalmond;
        private static Brush _blue;
        private static Brush _blueviolet;
        private static Brush _brown;
        private static Brush _burlywood;
        private static Brush _cadetblue;
        private static Brush _chartreuse;
        private static Brush _chocolate;
        private static Brush _coral;
        private static Brush _cornflowerblue;
        private static Brush _cornsilk;
        private static Brush _crimson;
        /// <summary>
        /// Kept apart from _aqua, so the Cyan and Aqua properties never return the same object.
        /// </summary>
        private static Brush _cyan;
        private static Brush _darkblue;
        private static Brush _darkcyan;
        private static Brush _darkgoldenrod;
        private static Brush _darkgray;
        private static Brush _darkgreen;
        private static Brush _darkkhaki;
        private static Brush _darkmagenta;
        private static Brush _darkolivegreen;
        private static Brush _darkorange;
        private static Brush _darkorchid;
        private static Brush _darkred;
        private static Brush _darksalmon;
        /// <summary>
        /// Static, so the one brush stored here is shared by all callers rather than held per
        /// instance.
        /// </summary>
        private static Brush _darkseagreen;
        private static Brush _darkslateblue;
        private static Brush _darkslategray;
        private static Brush _darkturquoise;
        private static Brush _darkviolet;
        private static Brush _deeppink;
        private static Brush _deepskyblue;
        private static Brush _dimgray;
        private static Brush _dodgerblue;
        private static Brush _firebrick;
        private static Brush _floralwhite;
        private static Brush _forestgreen;
        private static Brush _fuchsia;
        private static Brush _gainsboro;
        private static Brush _ghostwhite;
        private static Brush _gold;
        private static Brush _goldenrod;
        /// <summary>
        /// A stored brush stays reachable through this static field, so it lives until Dispose
        /// clears it.
        /// </summary>
        private static Brush _gray;
        private static Brush _green;
        private static Brush _greenyellow;
        private static Brush _honeydew;
        private static Brush _hotpink;
        private static Brush _indianred;
        private static Brush _indigo;
        private static Brush _ivory;
        private static Brush _khaki;
        private static Brush _lavender;
        private static Brush _lavenderblush;
        private static Brush _lawngreen;
        private static Brush _lemonchiffon;
        private static Brush _lightblue;
        private static Brush _lightcoral;
        private static Brush _lightcyan;
        private static Brush _lightgoldenrodyellow;
        /// <summary>
        /// Field names are lower-case forms of the property names. A property, its field and its
        /// Dispose block must agree.
        /// </summary>
        private static Brush _lightgray;
        private static Brush _lightgreen;
        private static Brush _lightpink;
        private static Brush _lightsalmon;
        private static Brush _lightseagreen;
        private static Brush _lightskyblue;
        private static Brush _lightslategray;
        private static Brush _lightsteelblue;
        private static Brush _lightyellow;
        /// <summary>
        /// A non-null value here is the only signal the Lime getter uses to skip construction.
        /// </summary>
        private static Brush _lime;
        private static Brush _limegreen;
        private static Brush _linen;
        private static Brush _magenta;
        private static Brush _maroon;
        private static Brush _mediumaquamarine;
        private static Brush _mediumblue;
        private static Brush _mediumorchid;
        private static Brush _mediumpurple;
        private static Brush _mediumseagreen;
        private static Brush _mediumslateblue;
        private static Brush _mediumspringgreen;
        private static Brush _mediumturquoise;
        private static Brush _mediumvioletred;
        private static Brush _midnightblue;
        private static Brush _mintcream;
        private static Brush _mistyrose;
        private static Brush _moccasin;
        private static Brush _navajowhite;
        /// <summary>
        /// Null after Dispose; the Navy getter refills it on the next read.
        /// </summary>
        private static Brush _navy;
        private static Brush _oldlace;
        private static Brush _olive;
        private static Brush _olivedrab;
        private static Brush _orange;
        private static Brush _orangered;
        private static Brush _orchid;
        private static Brush _palegoldenrod;
        private static Brush _palegreen;
        private static Brush _paleturquoise;
        private static Brush _palevioletred;
        private static Brush _papayawhip;
        private static Brush _peachpuff;
        private static Brush _peru;
        private static Brush _pink;
        private static Brush _plum;
        private static Brush _powderblue;
        private static Brush _purple;
        /// <summary>
        /// Holds at most one brush. A second one is built only after Dispose has released the first
        /// and cleared this field.
        /// </summary>
        private static Brush _red;
        private static Brush _rosybrown;
        private static Brush _royalblue;
        private static Brush _saddlebrown;
        private static Brush _salmon;
        private static Brush _sandybrown;
        private static Brush _seagreen;
        private static Brush _seashell;
        private static Brush _sienna;
        private static Brush _silver;
        private static Brush _skyblue;
        private static Brush _slateblue;
        private static Brush _slategray;
        private static Brush _snow;
        private static Brush _springgreen;
        private static Brush _steelblue;
        private static Brush _tan;
        private static Brush _teal;
        private static Brush _thistle;
        private static Brush _tomato;
        /// <summary>
        /// Declared and handled the same way as every other color field.
        /// </summary>
        private static Brush _transparent;
        private static Brush _turquoise;
        private static Brush _violet;
        private static Brush _wheat;
        private static Brush _white;
        private static Brush _whitesmoke;
        private static Brush _yellow;
        /// <summary>
        /// The last field. Its release is the last block of Dispose, matching the order in which
        /// the fields are declared.
        /// </summary>
        private static Brush _yellowgreen;
    }
}

/*
 * Keeps one lazily built Pen per named colour in a static field, so repeated reads of a colour
 * share one object. Each field starts null. The matching public getter builds the Pen from the
 * Palette member of the same name on its first read, then returns the cached object. Dispose is
 * the only member here that releases these pens: it disposes each filled field and sets it back to
 * null, so the next read of that colour builds a fresh Pen. Colours never read never allocate a
 * Pen, and Dispose skips their null fields.
 */
using Melmedex.Utilities;

namespace Melmedex.UI.Toolkit.Drawing
{
    using Palette = Melmedex.Utilities.Palette;

	/// <summary>
	///     Provides a list of pre-defined pens.
	/// </summary>
	public static class Pens
	{
	    #region Fields
	    
	    /// <summary>
	    /// Cache slot behind AliceBlue. Null means the same thing to the getter and to Dispose: no
	    /// live Pen is held, either because the property has not been read yet or because Dispose
	    /// has run since the last read.
	    /// </summary>
	    private static Pen _aliceblue;
        /// <summary>
        /// Each field below follows the same contract as _aliceblue. It belongs to the one public
        /// property of the matching name, and only that property's getter and Dispose read or write
        /// it.
        /// </summary>
        private static Pen _antiquewhite;
        private static Pen _aqua;
        private static Pen _aquamarine;
        private static Pen _azure;
        private static Pen _beige;
        private static Pen _bisque;
        /// <summary>
        /// _black is filled on the first read of Black. A run that never asks for Black leaves it
        /// null for its whole life, and Dispose passes over it.
        /// </summary>
        private static Pen _black;
        private static Pen _blanchedalmond;
        private static Pen _blue;
        private static Pen _blueviolet;
        private static Pen _brown;
        private static Pen _burlywood;
        private static Pen _cadetblue;
        private static Pen _chartreuse;
	    private static Pen _chocolate;
        private static Pen _coral;
        private static Pen _cornflowerblue;
        private static Pen _cornsilk;
        private static Pen _crimson;
        private static Pen _cyan;
        private static Pen _darkblue;
        private static Pen _darkcyan;
        private static Pen _darkgoldenrod;
        private static Pen _darkgray;
        private static Pen _darkgreen;
        private static Pen _darkkhaki;
        private static Pen _darkmagenta;
        private static Pen _darkolivegreen;
	    private static Pen _darkorange;
        private static Pen _darkorchid;
        private static Pen _darkred;
        private static Pen _darksalmon;
        private static Pen _darkseagreen;
        private static Pen _darkslateblue;
        private static Pen _darkslategray;
        private static Pen _darkturquoise;
        private static Pen _darkviolet;
        private static Pen _deeppink;
        private static Pen _deepskyblue;
        private static Pen _dimgray;
        private static Pen _dodgerblue;
        private static Pen _firebrick;
        private static Pen _floralwhite;
        private static Pen _forestgreen;
        private static Pen _fuchsia;
        private static Pen _gainsboro;
        private static Pen _ghostwhite;
        private static Pen _gold;
        private static Pen _goldenrod;
        /// <summary>
        /// _gray and _darkgray are separate slots, so reading Gray never creates or reuses the
        /// DarkGray pen, and the reverse holds too; every colour has its own independent cache
        /// entry.
        /// </summary>
        private static Pen _gray;
        private static Pen _green;
        private static Pen _greenyellow;
        private static Pen _honeydew;
        private static Pen _hotpink;
        private static Pen _indianred;
        private static Pen _indigo;
        private static Pen _ivory;
        private static Pen _khaki;
        private static Pen _lavender;
        private static Pen _lavenderblush;
        private static Pen _lawngreen;
        private static Pen _lemonchiffon;
        private static Pen _lightblue;
        private static Pen _lightcoral;
        private static Pen _lightcyan;
        private static Pen _lightgoldenrodyellow;
        private static Pen _lightgray;
        private static Pen _lightgreen;
        private static Pen _lightpink;
        private static Pen _lightsalmon;
        private static Pen _lightseagreen;
        private static Pen _lightskyblue;
        private static Pen _lightslategray;
        private static Pen _lightsteelblue;
        private static Pen _lightyellow;
        private static Pen _lime;
        private static Pen _limegreen;
        private static Pen _linen;
        private static Pen _magenta;
        private static Pen _maroon;
        private static Pen _mediumaquamarine;
        private static Pen _mediumblue;
        private static Pen _mediumorchid;
        private static Pen _mediumpurple;
        private static Pen _mediumseagreen;
        private static Pen _mediumslateblue;
        private static Pen _mediumspringgreen;
        private static Pen _mediumturquoise;
        private static Pen _mediumvioletred;
        private static Pen _midnightblue;
        private static Pen _mintcream;
        private static Pen _mistyrose;
        private static Pen _moccasin;
        private static Pen _navajowhite;
        private static Pen _navy;
        private static Pen _oldlace;
        private static Pen _olive;
        private static Pen _olivedrab;
        private static Pen _orange;
        private static Pen _orangered;
        private static Pen _orchid;
        private static Pen _palegoldenrod;
        private static Pen _palegreen;
        private static Pen _paleturquoise;
        private static Pen _palevioletred;
        private static Pen _papayawhip;
        private static Pen _peachpuff;
        private static Pen _peru;
        private static Pen _pink;
        private static Pen _plum;
        private static Pen _powderblue;
        private static Pen _purple;
        /// <summary>
        /// No dictionary or array indexes these fields. _red, like every other slot, is reached
        /// only through the Red property and the Red block in Dispose, so code that picks a colour
        /// at run time has to go through the properties.
        /// </summary>
        private static Pen _red;
        private static Pen _rosybrown;
        private static Pen _royalblue;
        private static Pen _saddlebrown;
        private static Pen _salmon;
        private static Pen _sandybrown;
        private static Pen _seagreen;
        private static Pen _seashell;
        private static Pen _sienna;
        private static Pen _silver;
        private static Pen _skyblue;
        private static Pen _slateblue;
        private static Pen _slategray;
        private static Pen _snow;
        private static Pen _springgreen;
        private static Pen _steelblue;
        private static Pen _tan;
        private static Pen _teal;
        private static Pen _thistle;
        private static Pen _tomato;
	    /// <summary>
	    /// _transparent is cached and released exactly like the named colours. Its getter passes
	    /// Palette.Transparent to the Pen constructor, and Dispose clears it in its alphabetical
	    /// place between _tomato and _turquoise.
	    /// </summary>
	    private static Pen _transparent;
        private static Pen _turquoise;
        private static Pen _violet;
        private static Pen _wheat;
        private static Pen _white;
        private static Pen _whitesmoke;
        private static Pen _yellow;
        /// <summary>
        /// Adding a colour takes three matching edits: a field here, a getter that fills it, and a
        /// block in Dispose. A field left out of Dispose would keep its Pen after Dispose returns,
        /// and later reads would keep returning that pen.
        /// </summary>
        private static Pen _yellowgreen;

        #endregion

        #region Methods

        /// <summary>
        /// Releases every cached pen and empties the cache. Each of the 141 blocks below handles
        /// one field: if a Pen is present it is disposed and the field is set to null. The method
        /// therefore works whether none, some or all colours have been read. Because every field is
        /// null afterwards, a second call in a row finds nothing to do. A property read after the
        /// call builds a new Pen rather than handing back a disposed one.
        /// </summary>
        internal static void Dispose()
		{
			// The null test is required because a field is only filled once its property has been
			// read. Calling Dispose through a null field would throw a NullReferenceException and
			// stop the method before any later pen is released.
			if ( _aliceblue != null )
			{
				// The pen has to be disposed before the field is cleared, since the field is the
				// only reference this class keeps to it; clearing first would lose the object
				// without releasing it.
				_aliceblue.Dispose();
				// Setting the field back to null is what lets the AliceBlue getter rebuild a pen
				// later. A disposed object left here would fail the getter's null check, so the
				// getter would skip creation and return the disposed object.
				_aliceblue = null;
			}

		    // Each block reads and writes only its own field, so the blocks do not depend on one
		    // another. The alphabetical order mirrors the field list, which makes a missing colour
		    // easy to spot when comparing the two.
		    if (_antiquewhite != null)
		    {
		        // If this Dispose call throws, the assignment below does not run and the field
		        // keeps the pen. None of the later blocks in the method are reached either, since
		        // nothing here catches the exception.
		        _antiquewhite.Dispose();
		        _antiquewhite = null;
		    }

		    // Worked case: if only Aqua and Black were read before the call, this block and the
		    // Black block each dispose one pen. The other 139 blocks find their fields null and do
		    // nothing.
		    if (_aqua != null)
		    {
		        _aqua.Dispose();
		        _aqua = null;
		    }

		    if (_aquamarine != null)
		    {
		        _aquamarine.Dispose();
		        _aquamarine = null;
		    }

		    if (_azure != null)
		    {
		        _azure.Dispose();
		        _azure = null;
		    }

		    if (_beige != null)
		    {
		        _beige.Dispose();
		        _beige = null;
		    }

		    if (_bisque != null)
		    {
		        _bisque.Dispose();
		        _bisque = null;
		    }

		    // Once this block has run, reading Black again sees null and constructs a new Pen from
		    // Palette.Black, a different object from the one just disposed. Any caller still
		    // holding the old reference holds a disposed pen.
		    if (_black != null)
		    {
		        _black.Dispose();
		        _black = null;
		    }

		    if (_blanchedalmond != null)
		    {
		        _blanchedalmond.Dispose();
		        _blanchedalmond = null;
		    }

		    if (_blue != null)
		    {
		        _blue.Dispose();
		        _blue = null;
		    }

		    if (_blueviolet != null)
		    {
		        _blueviolet.Dispose();
		        _blueviolet = null;
		    }

		    if (_brown != null)
		    {
		        _brown.Dispose();
		        _brown = null;
		    }

		    if (_burlywood != null)
		    {
		        _burlywood.Dispose();
		        _burlywood = null;
		    }

		    if (_cadetblue != null)
		    {
		        _cadetblue.Dispose();
		        _cadetblue = null;
		    }
            
		    // The work done here does not depend on how many colours were read. With a cold cache
		    // every test is false, and the method only performs 141 null checks.
		    if (_chartreuse != null)
		    {
		        _chartreuse.Dispose();
		        _chartreuse = null;
		    }

		    if (_chocolate != null)
		    {
		        _chocolate.Dispose();
		        _chocolate = null;
		    }

		    if (_coral != null)
		    {
		        _coral.Dispose();
		        _coral = null;
		    }

		    if (_cornflowerblue != null)
		    {
		        _cornflowerblue.Dispose();
		        _cornflowerblue = null;
		    }

		    if (_cornsilk != null)
		    {
		        _cornsilk.Dispose();
		        _cornsilk = null;
		    }

		    if (_crimson != null)
		    {
		        _crimson.Dispose();
		        _crimson = null;
		    }

		    if (_cyan != null)
		    {
		        _cyan.Dispose();
		        _cyan = null;
		    }

		    // The dark variants are ordered by name, not by any dependency; _darkblue can be
		    // released before or after _blue without effect on either.
		    if (_darkblue != null)
		    {
		        _darkblue.Dispose();
		        _darkblue = null;
		    }

		    if (_darkcyan != null)
		    {
		        _darkcyan.Dispose();
		        _darkcyan = null;
		    }

		    // _darkgoldenrod, like each field, is disposed at most once per cache lifetime,
		    // because it is cleared in the same block that disposes it.
		    if (_darkgoldenrod != null)
		    {
		        _darkgoldenrod.Dispose();
		        _darkgoldenrod = null;
		    }

		    if (_darkgray != null)
		    {
		        _darkgray.Dispose();
		        _darkgray = null;
		    }

		    if (_darkgreen != null)
		    {
		        _darkgreen.Dispose();
		        _darkgreen = null;
		    }

		    if (_darkkhaki != null)
		    {
		        _darkkhaki.Dispose();
		        _darkkhaki = null;
		    }

		    if (_darkmagenta != null)
		    {
		        _darkmagenta.Dispose();
		        _darkmagenta = null;
		    }

		    if (_darkolivegreen != null)
		    {
		        _darkolivegreen.Dispose();
		        _darkolivegreen = null;
		    }

		    // Whether _darkorange is null here depends only on whether DarkOrange was read since
		    // the last Dispose or since the class was first used, not on any other colour.
		    if (_darkorange != null)
		    {
		        _darkorange.Dispose();
		        _darkorange = null;
		    }

		    if (_darkorchid != null)
		    {
		        _darkorchid.Dispose();
		        _darkorchid = null;
		    }

		    if (_darkred != null)
		    {
		        _darkred.Dispose();
		        _darkred = null;
		    }

		    if (_darksalmon != null)
		    {
		        _darksalmon.Dispose();
		        _darksalmon = null;
		    }

		    if (_darkseagreen != null)
		    {
		        _darkseagreen.Dispose();
		        _darkseagreen = null;
		    }

		    if (_darkslateblue != null)
		    {
		        _darkslateblue.Dispose();
		        _darkslateblue = null;
		    }

		    if (_darkslategray != null)
		    {
		        _darkslategray.Dispose();
		        _darkslategray = null;
		    }

		    if (_darkturquoise != null)
		    {
		        _darkturquoise.Dispose();
		        _darkturquoise = null;
		    }

		    if (_darkviolet != null)
		    {
		        _darkviolet.Dispose();
		        _darkviolet = null;
		    }

		    if (_deeppink != null)
		    {
		        _deeppink.Dispose();
		        _deeppink = null;
		    }

		    if (_deepskyblue != null)
		    {
		        _deepskyblue.Dispose();
		        _deepskyblue = null;
		    }

		    if (_dimgray != null)
		    {
		        _dimgray.Dispose();
		        _dimgray = null;
		    }

		    if (_dodgerblue != null)
		    {
		        _dodgerblue.Dispose();
		        _dodgerblue = null;
		    }

		    if (_firebrick != null)
		    {
		        _firebrick.Dispose();
		        _firebrick = null;
		    }

		    if (_floralwhite != null)
		    {
		        _floralwhite.Dispose();
		        _floralwhite = null;
		    }

		    if (_forestgreen != null)
		    {
		        _forestgreen.Dispose();
		        _forestgreen = null;
		    }

		    if (_fuchsia != null)
		    {
		        _fuchsia.Dispose();
		        _fuchsia = null;
		    }

		    // A colour read once during drawing and never again keeps its pen until this method
		    // runs; nothing in the class releases pens one at a time.
		    if (_gainsboro != null)
		    {
		        _gainsboro.Dispose();
		        _gainsboro = null;
		    }

		    if (_ghostwhite != null)
		    {
		        _ghostwhite.Dispose();
		        _ghostwhite = null;
		    }

		    if (_gold != null)
		    {
		        _gold.Dispose();
		        _gold = null;
		    }

		    if (_goldenrod != null)
		    {
		        _goldenrod.Dispose();
		        _goldenrod = null;
		    }

		    // Calling Dispose twice does nothing more for _gray. The first call disposes and
		    // clears it, and the second finds null and skips the block, as happens for every
		    // field.
		    if (_gray != null)
		    {
		        _gray.Dispose();
		        _gray = null;
		    }

		    if (_green != null)
		    {
		        _green.Dispose();
		        _green = null;
		    }

		    if (_greenyellow != null)
		    {
		        _greenyellow.Dispose();
		        _greenyellow = null;
		    }

		    if (_honeydew != null)
		    {
		        _honeydew.Dispose();
		        _honeydew = null;
		    }

		    if (_hotpink != null)
		    {
		        _hotpink.Dispose();
		        _hotpink = null;
		    }

		    if (_indianred != null)
		    {
		        _indianred.Dispose();
		        _indianred = null;
		    }

		    if (_indigo != null)
		    {
		        _indigo.Dispose();
		        _indigo = null;
		    }

		    if (_ivory != null)
		    {
		        _ivory.Dispose();
		        _ivory = null;
		    }

		    if (_khaki != null)
		    {
		        _khaki.Dispose();
		        _khaki = null;
		    }

		    if (_lavender != null)
		    {
		        _lavender.Dispose();
		        _lavender = null;
		    }

		    // A colour read many times still has only one pen to dispose, since each field holds
		    // one pen however often its property was read.
		    if (_lavenderblush != null)
		    {
		        _lavenderblush.Dispose();
		        _lavenderblush = null;
		    }

		    if (_lawngreen != null)
		    {
		        _lawngreen.Dispose();
		        _lawngreen = null;
		    }

		    if (_lemonchiffon != null)
		    {
		        _lemonchiffon.Dispose();
		        _lemonchiffon = null;
		    }

		    if (_lightblue != null)
		    {
		        _lightblue.Dispose();
		        _lightblue = null;
		    }

		    if (_lightcoral != null)
		    {
		        _lightcoral.Dispose();
		        _lightcoral = null;
		    }

		    if (_lightcyan != null)
		    {
		        _lightcyan.Dispose();
		        _lightcyan = null;
		    }

		    if (_lightgoldenrodyellow != null)
		    {
		        _lightgoldenrodyellow.Dispose();
		        _lightgoldenrodyellow = null;
		    }

		    if (_lightgray != null)
		    {
		        _lightgray.Dispose();
		        _lightgray = null;
		    }

		    if (_lightgreen != null)
		    {
		        _lightgreen.Dispose();
		        _lightgreen = null;
		    }

		    if (_lightpink != null)
		    {
		        _lightpink.Dispose();
		        _lightpink = null;
		    }

		    if (_lightsalmon != null)
		    {
		        _lightsalmon.Dispose();
		        _lightsalmon = null;
		    }

		    if (_lightseagreen != null)
		    {
		        _lightseagreen.Dispose();
		        _lightseagreen = null;
		    }

		    if (_lightskyblue != null)
		    {
		        _lightskyblue.Dispose();
		        _lightskyblue = null;
		    }

		    if (_lightslategray != null)
		    {
		        _lightslategray.Dispose();
		        _lightslategray = null;
		    }

		    if (_lightsteelblue != null)
		    {
		        _lightsteelblue.Dispose();
		        _lightsteelblue = null;
		    }

		    if (_lightyellow != null)
		    {
		        _lightyellow.Dispose();
		        _lightyellow = null;
		    }

		    // For _lime the test is false whenever Lime has not been read since the last Dispose,
		    // which is the usual case right after a previous Dispose call.
		    if (_lime != null)
		    {
		        _lime.Dispose();
		        _lime = null;
		    }

		    if (_limegreen != null)
		    {
		        _limegreen.Dispose();
		        _limegreen = null;
		    }

		    if (_linen != null)
		    {
		        _linen.Dispose();
		        _linen = null;
		    }

		    if (_magenta != null)
		    {
		        _magenta.Dispose();
		        _magenta = null;
		    }

		    if (_maroon != null)
		    {
		        _maroon.Dispose();
		        _maroon = null;
		    }

		    if (_mediumaquamarine != null)
		    {
		        _mediumaquamarine.Dispose();
		        _mediumaquamarine = null;
		    }

		    if (_mediumblue != null)
		    {
		        _mediumblue.Dispose();
		        _mediumblue = null;
		    }

		    if (_mediumorchid != null)
		    {
		        _mediumorchid.Dispose();
		        _mediumorchid = null;
		    }

		    if (_mediumpurple != null)
		    {
		        _mediumpurple.Dispose();
		        _mediumpurple = null;
		    }

		    if (_mediumseagreen != null)
		    {
		        _mediumseagreen.Dispose();
		        _mediumseagreen = null;
		    }

		    if (_mediumslateblue != null)
		    {
		        _mediumslateblue.Dispose();
		        _mediumslateblue = null;
		    }

		    if (_mediumspringgreen != null)
		    {
		        _mediumspringgreen.Dispose();
		        _mediumspringgreen = null;
		    }

		    if (_mediumturquoise != null)
		    {
		        _mediumturquoise.Dispose();
		        _mediumturquoise = null;
		    }

		    if (_mediumvioletred != null)
		    {
		        _mediumvioletred.Dispose();
		        _mediumvioletred = null;
		    }

		    if (_midnightblue != null)
		    {
		        _midnightblue.Dispose();
		        _midnightblue = null;
		    }

		    if (_mintcream != null)
		    {
		        _mintcream.Dispose();
		        _mintcream = null;
		    }

		    // The three statements in each block must stay together. The test guards the call, and
		    // the assignment must follow the call so that a later Dispose does not release the
		    // same pen a second time.
		    if (_mistyrose != null)
		    {
		        _mistyrose.Dispose();
		        _mistyrose = null;
		    }

		    if (_moccasin != null)
		    {
		        _moccasin.Dispose();
		        _moccasin = null;
		    }

		    if (_navajowhite != null)
		    {
		        _navajowhite.Dispose();
		        _navajowhite = null;
		    }

		    if (_navy != null)
		    {
		        _navy.Dispose();
		        _navy = null;
		    }

		    if (_oldlace != null)
		    {
		        _oldlace.Dispose();
		        _oldlace = null;
		    }

		    if (_olive != null)
		    {
		        _olive.Dispose();
		        _olive = null;
		    }

		    if (_olivedrab != null)
		    {
		        _olivedrab.Dispose();
		        _olivedrab = null;
		    }

		    if (_orange != null)
		    {
		        _orange.Dispose();
		        _orange = null;
		    }

		    if (_orangered != null)
		    {
		        _orangered.Dispose();
		        _orangered = null;
		    }

		    // Reaching this block means every earlier Dispose call in the method returned
		    // normally.
		    if (_orchid != null)
		    {
		        _orchid.Dispose();
		        _orchid = null;
		    }

		    if (_palegoldenrod != null)
		    {
		        _palegoldenrod.Dispose();
		        _palegoldenrod = null;
		    }

		    if (_palegreen != null)
		    {
		        _palegreen.Dispose();
		        _palegreen = null;
		    }

		    if (_paleturquoise != null)
		    {
		        _paleturquoise.Dispose();
		        _paleturquoise = null;
		    }

		    if (_palevioletred != null)
		    {
		        _palevioletred.Dispose();
		        _palevioletred = null;
		    }

		    if (_papayawhip != null)
		    {
		        _papayawhip.Dispose();
		        _papayawhip = null;
		    }

		    if (_peachpuff != null)
		    {
		        _peachpuff.Dispose();
		        _peachpuff = null;
		    }

		    if (_peru != null)
		    {
		        _peru.Dispose();
		        _peru = null;
		    }

		    // When the method ends normally, no field refers to a pen it released, so the getters
		    // never hand out one of those pens.
		    if (_pink != null)
		    {
		        _pink.Dispose();
		        _pink = null;
		    }

		    if (_plum != null)
		    {
		        _plum.Dispose();
		        _plum = null;
		    }

		    if (_powderblue != null)
		    {
		        _powderblue.Dispose();
		        _powderblue = null;
		    }

		    if (_purple != null)
		    {
		        _purple.Dispose();
		        _purple = null;
		    }

		    // Within each block the order is fixed: test, dispose, then clear. Swapping the last
		    // two steps would call Dispose on a null reference and throw.
		    if (_red != null)
		    {
		        _red.Dispose();
		        _red = null;
		    }

		    if (_rosybrown != null)
		    {
		        _rosybrown.Dispose();
		        _rosybrown = null;
		    }

		    if (_royalblue != null)
		    {
		        _royalblue.Dispose();
		        _royalblue = null;
		    }

		    if (_saddlebrown != null)
		    {
		        _saddlebrown.Dispose();
		        _saddlebrown = null;
		    }

		    if (_salmon != null)
		    {
		        _salmon.Dispose();
		        _salmon = null;
		    }

		    if (_sandybrown != null)
		    {
		        _sandybrown.Dispose();
		        _sandybrown = null;
		    }

		    if (_seagreen != null)
		    {
		        _seagreen.Dispose();
		        _seagreen = null;
		    }

		    if (_seashell != null)
		    {
		        _seashell.Dispose();
		        _seashell = null;
		    }

		    if (_sienna != null)
		    {
		        _sienna.Dispose();
		        _sienna = null;
		    }

		    // Without the assignment below, a second call to Dispose would find _silver still set
		    // and call Dispose on the same pen again.
		    if (_silver != null)
		    {
		        _silver.Dispose();
		        _silver = null;
		    }

		    if (_skyblue != null)
		    {
		        _skyblue.Dispose();
		        _skyblue = null;
		    }

		    if (_slateblue != null)
		    {
		        _slateblue.Dispose();
		        _slateblue = null;
		    }

		    if (_slategray != null)
		    {
		        _slategray.Dispose();
		        _slategray = null;
		    }

		    if (_snow != null)
		    {
		        _snow.Dispose();
		        _snow = null;
		    }

		    if (_springgreen != null)
		    {
		        _springgreen.Dispose();
		        _springgreen = null;
		    }

		    if (_steelblue != null)
		    {
		        _steelblue.Dispose();
		        _steelblue = null;
		    }

		    if (_tan != null)
		    {
		        _tan.Dispose();
		        _tan = null;
		    }

		    if (_teal != null)
		    {
		        _teal.Dispose();
		        _teal = null;
		    }

		    if (_thistle != null)
		    {
		        _thistle.Dispose();
		        _thistle = null;
		    }

		    // _tomato is released before _transparent, but as elsewhere the order has no effect on
		    // which fields end up null.
		    if (_tomato != null)
		    {
		        _tomato.Dispose();
		        _tomato = null;
		    }

		    // _transparent gets no special handling compared with the named colours.
		    if (_transparent != null)
		    {
		        _transparent.Dispose();
		        _transparent = null;
		    }

		    if (_turquoise != null)
		    {
		        _turquoise.Dispose();
		        _turquoise = null;
		    }

		    if (_violet != null)
		    {
		        _violet.Dispose();
		        _violet = null;
		    }

		    if (_wheat != null)
		    {
		        _wheat.Dispose();
		        _wheat = null;
		    }

		    // For _white, as for the rest, the field ends this block null whether or not a pen was
		    // found in it, which is the state the getter relies on to rebuild.
		    if (_white != null)
		    {
		        _white.Dispose();
		        _white = null;
		    }

		    if (_whitesmoke != null)
		    {
		        _whitesmoke.Dispose();
		        _whitesmoke = null;
		    }

		    if (_yellow != null)
		    {
		        _yellow.Dispose();
		        _yellow = null;
		    }

		    // This is the last block. When the method returns normally, all 141 fields are null,
		    // and the class is back in the state it had before any property was read.
		    if (_yellowgreen != null)
		    {
		        _yellowgreen.Dispose();
		        _yellowgreen = null;
		    }
		}

        #endregion

        #region Properties

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Alice blue.
        /// </summary>
        public static Pen AliceBlue
		{
			// Lazy creation: the first read finds _aliceblue null, builds a Pen from
			// Palette.AliceBlue and stores it. Every later read skips the branch and returns the
			// stored object, so two reads give the same reference until Dispose clears the field.
			get
			{
				// The field is null both before the first read and right after Dispose, so this
				// one test covers both the initial build and a rebuild after release.
				if (_aliceblue == null)
				{
					// Palette.AliceBlue is read only at this moment, so the cached pen keeps the
					// value it had when the pen was built. If the Pen constructor throws, the
					// field stays null and the next read tries again.
					_aliceblue = new Pen(Palette.AliceBlue);
				}

				// The result is never null here: either the field was already set, or the line
				// above has just assigned a new object to it.
				return _aliceblue;
			}
		}

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Antique white.
        /// </summary>
        public static Pen AntiqueWhite
	    {
	        // AntiqueWhite repeats the AliceBlue pattern with its own field; reading one colour
	        // never creates or returns the other's pen.
	        get
	        {
	            if (_antiquewhite == null)
	            {
	                // Only this getter writes a Pen into _antiquewhite, so the object stored here
	                // is the one every caller of AntiqueWhite receives until Dispose runs.
	                _antiquewhite = new Pen(Palette.AntiqueWhite);
	            }

	            return _antiquewhite;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Aqua.
        /// </summary>
        public static Pen Aqua
	    {
	        // Example: reading Aqua three times creates one Pen on the first read and returns that
	        // same object on the second and third, so three reads cost one construction.
	        get
	        {
	            // This null test is the only guard against building a second Aqua pen within one
	            // cache lifetime.
	            if (_aqua == null)
	            {
	                _aqua = new Pen(Palette.Aqua);
	            }

	            // Callers share this object; it belongs to the cache, and Dispose is what releases
	            // it.
	            return _aqua;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Aquamarine.
        /// </summary>
        public static Pen Aquamarine
	    {
	        // Aquamarine and Aqua share a prefix but not a cache slot; each reads its own Palette
	        // member and fills its own field.
	        get
	        {
	            if (_aquamarine == null)
	            {
	                _aquamarine = new Pen(Palette.Aquamarine);
	            }

	            return _aquamarine;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Azure.
        /// </summary>
        public static Pen Azure
	    {
	        // After the first read, Azure returns the cached object without touching Palette at
	        // all.
	        get
	        {
	            if (_azure == null)
	            {
	                // The new Pen is stored before it is returned, so the caller and the cache
	                // refer to the same object from the start.
	                _azure = new Pen(Palette.Azure);
	            }

	            return _azure;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Beige.
        /// </summary>
        public static Pen Beige
	    {
	        // Beige is a plain instance of the pattern: one field, one Palette member, and one
	        // construction per cache lifetime, where a lifetime runs from one Dispose to the next.
	        get
	        {
	            if (_beige == null)
	            {
	                _beige = new Pen(Palette.Beige);
	            }

	            return _beige;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Bisque.
        /// </summary>
        public static Pen Bisque
	    {
	        // Reading Bisque inside a loop that draws many shapes still builds only one Pen; the
	        // loop gets the cached object on every iteration after the first.
	        get
	        {
	            if (_bisque == null)
	            {
	                _bisque = new Pen(Palette.Bisque);
	            }

	            return _bisque;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Black.
        /// </summary>
        public static Pen Black
	    {
	        // After Dispose, the next read of Black enters the branch again and returns a new Pen.
	        // A reference taken before Dispose and one taken after are therefore not the same
	        // object.
	        get
	        {
	            if (_black == null)
	            {
	                // The constructor receives Palette.Black directly; this getter only stores the
	                // resulting Pen and does not alter it.
	                _black = new Pen(Palette.Black);
	            }

	            return _black;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Blanched almond.
        /// </summary>
        public static Pen BlanchedAlmond
	    {
	        // The field name is the property name in lower case, so BlanchedAlmond pairs with
	        // _blanchedalmond, the same field Dispose clears.
	        get
	        {
	            if (_blanchedalmond == null)
	            {
	                _blanchedalmond = new Pen(Palette.BlanchedAlmond);
	            }

	            return _blanchedalmond;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Blue.
        /// </summary>
        public static Pen Blue
	    {
	        // Blue, BlueViolet, DarkBlue and the other blue variants are independent properties;
	        // nothing here derives one pen from another.
	        get
	        {
	            if (_blue == null)
	            {
	                _blue = new Pen(Palette.Blue);
	            }

	            return _blue;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Blue-violet.
        /// </summary>
        public static Pen BlueViolet
	    {
	        get
	        {
	            if (_blueviolet == null)
	            {
	                // Palette.BlueViolet is the only argument; the pen gets no width or style
	                // argument here, so any defaults come from the Pen constructor.
	                _blueviolet = new Pen(Palette.BlueViolet);
	            }

	            return _blueviolet;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Brown.
        /// </summary>
        public static Pen Brown
	    {
	        // If Brown is read and Dispose is never called, the pen made here stays cached for as
	        // long as the process runs.
	        get
	        {
	            if (_brown == null)
	            {
	                _brown = new Pen(Palette.Brown);
	            }

	            return _brown;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Burly wood.
        /// </summary>
        public static Pen BurlyWood
	    {
	        // BurlyWood's pen exists only if some code has read this property; the property itself
	        // costs nothing until then.
	        get
	        {
	            if (_burlywood == null)
	            {
	                _burlywood = new Pen(Palette.BurlyWood);
	            }

	            return _burlywood;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Cadet blue.
        /// </summary>
        public static Pen CadetBlue
	    {
	        // Reading CadetBlue is the only way _cadetblue becomes non-null; no other getter and
	        // no initializer in this static class fills it.
	        get
	        {
	            if (_cadetblue == null)
	            {
	                _cadetblue = new Pen(Palette.CadetBlue);
	            }

	            return _cadetblue;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Chartreuse.
        /// </summary>
        public static Pen Chartreuse
	    {
	        // A freshly started cache holds no pens at all; Chartreuse, like each colour, gets its
	        // pen only when something reads it.
	        get
	        {
	            if (_chartreuse == null)
	            {
	                _chartreuse = new Pen(Palette.Chartreuse);
	            }

	            return _chartreuse;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Chocolate.
        /// </summary>
        public static Pen Chocolate
	    {
	        // An exception from the Pen constructor would propagate from this getter to whatever
	        // code read Chocolate, leaving _chocolate null.
	        get
	        {
	            if (_chocolate == null)
	            {
	                _chocolate = new Pen(Palette.Chocolate);
	            }

	            return _chocolate;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Coral.
        /// </summary>
        public static Pen Coral
	    {
	        // Coral and LightCoral are independent; the first read of each builds its own pen.
	        get
	        {
	            if (_coral == null)
	            {
	                _coral = new Pen(Palette.Coral);
	            }

	            return _coral;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Cornflower blue.
        /// </summary>
        public static Pen CornflowerBlue
	    {
	        // Later reads do not compare the cached pen with Palette.CornflowerBlue; the getter
	        // only checks for null, so the value used at construction is the one kept.
	        get
	        {
	            if (_cornflowerblue == null)
	            {
	                _cornflowerblue = new Pen(Palette.CornflowerBlue);
	            }

	            return _cornflowerblue;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Cornsilk.
        /// </summary>
        public static Pen Cornsilk
	    {
	        // Cornsilk cannot return null, since the branch ensures the field holds a pen before
	        // the return runs.
	        get
	        {
	            if (_cornsilk == null)
	            {
	                _cornsilk = new Pen(Palette.Cornsilk);
	            }

	            return _cornsilk;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Crimson.
        /// </summary>
        public static Pen Crimson
	    {
	        // Reading Crimson has one side effect, filling _crimson on the first read; nothing
	        // else in the class changes.
	        get
	        {
	            if (_crimson == null)
	            {
	                _crimson = new Pen(Palette.Crimson);
	            }

	            return _crimson;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Cyan.
        /// </summary>
        public static Pen Cyan
	    {
	        // Cyan and Aqua are separate properties with separate fields, each built from its own
	        // Palette member. They never hand back the same Pen object, even if their palette
	        // values were equal.
	        get
	        {
	            if (_cyan == null)
	            {
	                _cyan = new Pen(Palette.Cyan);
	            }

	            return _cyan;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Dark blue.
        /// </summary>
        public static Pen DarkBlue
	    {
	        // A read of DarkBlue after Dispose returns a pen that reflects Palette.DarkBlue as it
	        // is at that read, since a new Pen is constructed then.
	        get
	        {
	            if (_darkblue == null)
	            {
	                _darkblue = new Pen(Palette.DarkBlue);
	            }

	            return _darkblue;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Dark cyan.
        /// </summary>
        public static Pen DarkCyan
	    {
	        // DarkCyan's cache lifetime is the same as every other colour's: from first read until
	        // Dispose.
	        get
	        {
	            if (_darkcyan == null)
	            {
	                _darkcyan = new Pen(Palette.DarkCyan);
	            }

	            return _darkcyan;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Dark golden rod.
        /// </summary>
        public static Pen DarkGoldenrod
	    {
	        // Goldenrod, DarkGoldenrod, LightGoldenrodYellow and PaleGoldenrod are four separate
	        // properties; each fills only its own field.
	        get
	        {
	            if (_darkgoldenrod == null)
	            {
	                _darkgoldenrod = new Pen(Palette.DarkGoldenrod);
	            }

	            return _darkgoldenrod;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Dark gray.
        /// </summary>
        public static Pen DarkGray
	    {
	        // _darkgray is checked and filled only here; Gray's getter uses a different field, so
	        // reading DarkGray leaves the Gray pen uncreated.
	        get
	        {
	            if (_darkgray == null)
	            {
	                _darkgray = new Pen(Palette.DarkGray);
	            }

	            return _darkgray;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Dark green.
        /// </summary>
        public static Pen DarkGreen
	    {
	        // A second Dispose call after DarkGreen has been rebuilt releases the new pen, not the
	        // old one, since the field now refers to the new object.
	        get
	        {
	            if (_darkgreen == null)
	            {
	                _darkgreen = new Pen(Palette.DarkGreen);
	            }

	            return _darkgreen;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Dark khaki.
        /// </summary>
        public static Pen DarkKhaki
	    {
	        get
	        {
	            if (_darkkhaki == null)
	            {
	                _darkkhaki = new Pen(Palette.DarkKhaki);
	            }

	            return _darkkhaki;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Dark magenta.
        /// </summary>
        public static Pen DarkMagenta
	    {
	        // DarkMagenta reads Palette.DarkMagenta once per cache lifetime, not on every call.
	        get
	        {
	            if (_darkmagenta == null)
	            {
	                _darkmagenta = new Pen(Palette.DarkMagenta);
	            }

	            return _darkmagenta;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Dark olive green.
        /// </summary>
        public static Pen DarkOliveGreen
	    {
	        get
	        {
	            if (_darkolivegreen == null)
	            {
	                _darkolivegreen = new Pen(Palette.DarkOliveGreen);
	            }

	            return _darkolivegreen;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Dark orange.
        /// </summary>
        public static Pen DarkOrange
	    {
	        // If the Pen constructor throws for Palette.DarkOrange, the exception reaches the
	        // caller and _darkorange stays null, so the next read retries the construction.
	        get
	        {
	            if (_darkorange == null)
	            {
	                _darkorange = new Pen(Palette.DarkOrange);
	            }

	            return _darkorange;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Dark orchid.
        /// </summary>
        public static Pen DarkOrchid
	    {
	        get
	        {
	            if (_darkorchid == null)
	            {
	                _darkorchid = new Pen(Palette.DarkOrchid);
	            }

	            return _darkorchid;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Dark red.
        /// </summary>
        public static Pen DarkRed
	    {
	        // The branch runs at most once between two Dispose calls, because the assignment
	        // inside it makes the null test false for every later read.
	        get
	        {
	            if (_darkred == null)
	            {
	                _darkred = new Pen(Palette.DarkRed);
	            }

	            return _darkred;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Dark salmon.
        /// </summary>
        public static Pen DarkSalmon
	    {
	        get
	        {
	            if (_darksalmon == null)
	            {
	                _darksalmon = new Pen(Palette.DarkSalmon);
	            }

	            return _darksalmon;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Dark sea green.
        /// </summary>
        public static Pen DarkSeaGreen
	    {
	        // DarkSeaGreen, SeaGreen, MediumSeaGreen and LightSeaGreen each hold at most one pen;
	        // reading all four names builds four pens.
	        get
	        {
	            if (_darkseagreen == null)
	            {
	                _darkseagreen = new Pen(Palette.DarkSeaGreen);
	            }

	            return _darkseagreen;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Dark slate blue.
        /// </summary>
        public static Pen DarkSlateBlue
	    {
	        get
	        {
	            if (_darkslateblue == null)
	            {
	                _darkslateblue = new Pen(Palette.DarkSlateBlue);
	            }

	            return _darkslateblue;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Dark slate gray.
        /// </summary>
        public static Pen DarkSlateGray
	    {
	        // DarkSlateGray, SlateGray and LightSlateGray share a word but not state; the three
	        // fields are filled independently.
	        get
	        {
	            if (_darkslategray == null)
	            {
	                _darkslategray = new Pen(Palette.DarkSlateGray);
	            }

	            return _darkslategray;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Dark turquoise.
        /// </summary>
        public static Pen DarkTurquoise
	    {
	        get
	        {
	            if (_darkturquoise == null)
	            {
	                _darkturquoise = new Pen(Palette.DarkTurquoise);
	            }

	            return _darkturquoise;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Dark violet.
        /// </summary>
        public static Pen DarkViolet
	    {
	        get
	        {
	            if (_darkviolet == null)
	            {
	                _darkviolet = new Pen(Palette.DarkViolet);
	            }

	            return _darkviolet;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Deep pink.
        /// </summary>
        public static Pen DeepPink
	    {
	        // DeepPink's field goes from null to a pen here, and back to null only in Dispose; no
	        // other transition exists.
	        get
	        {
	            if (_deeppink == null)
	            {
	                _deeppink = new Pen(Palette.DeepPink);
	            }

	            return _deeppink;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Deep sky blue.
        /// </summary>
        public static Pen DeepSkyBlue
	    {
	        get
	        {
	            if (_deepskyblue == null)
	            {
	                _deepskyblue = new Pen(Palette.DeepSkyBlue);
	            }

	            return _deepskyblue;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Dim gray.
        /// </summary>
        public static Pen DimGray
	    {
	        // Like all getters, DimGray gives its caller the cached object itself, so every holder
	        // of the result refers to one Pen.
	        get
	        {
	            if (_dimgray == null)
	            {
	                _dimgray = new Pen(Palette.DimGray);
	            }

	            return _dimgray;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Dodger blue.
        /// </summary>
        public static Pen DodgerBlue
	    {
	        get
	        {
	            if (_dodgerblue == null)
	            {
	                _dodgerblue = new Pen(Palette.DodgerBlue);
	            }

	            return _dodgerblue;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Firebrick.
        /// </summary>
        public static Pen Firebrick
	    {
	        // A read of Firebrick right after Dispose goes through construction again, so drawing
	        // after Dispose pays one construction per colour used.
	        get
	        {
	            if (_firebrick == null)
	            {
	                _firebrick = new Pen(Palette.Firebrick);
	            }

	            return _firebrick;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Floral white.
        /// </summary>
        public static Pen FloralWhite
	    {
	        get
	        {
	            if (_floralwhite == null)
	            {
	                _floralwhite = new Pen(Palette.FloralWhite);
	            }

	            return _floralwhite;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Forest green.
        /// </summary>
        public static Pen ForestGreen
	    {
	        // ForestGreen's getter is one of 141 identical copies; a change to the caching rule
	        // has to be made in each of them and matched in Dispose.
	        get
	        {
	            if (_forestgreen == null)
	            {
	                _forestgreen = new Pen(Palette.ForestGreen);
	            }

	            return _forestgreen;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Fuchsia.
        /// </summary>
        public static Pen Fuchsia
	    {
	        get
	        {
	            if (_fuchsia == null)
	            {
	                _fuchsia = new Pen(Palette.Fuchsia);
	            }

	            return _fuchsia;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Gainsboro.
        /// </summary>
        public static Pen Gainsboro
	    {
	        get
	        {
	            if (_gainsboro == null)
	            {
	                _gainsboro = new Pen(Palette.Gainsboro);
	            }

	            return _gainsboro;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Ghost white.
        /// </summary>
        public static Pen GhostWhite
	    {
	        // GhostWhite stores its pen in _ghostwhite, the field Dispose clears among the G
	        // colours, so the getter and its Dispose block stay paired.
	        get
	        {
	            if (_ghostwhite == null)
	            {
	                _ghostwhite = new Pen(Palette.GhostWhite);
	            }

	            return _ghostwhite;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Gold.
        /// </summary>
        public static Pen Gold
	    {
	        // Gold and Goldenrod are distinct cache entries; reading Gold leaves _goldenrod
	        // untouched.
	        get
	        {
	            if (_gold == null)
	            {
	                _gold = new Pen(Palette.Gold);
	            }

	            return _gold;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Golden rod.
        /// </summary>
        public static Pen Goldenrod
	    {
	        get
	        {
	            if (_goldenrod == null)
	            {
	                _goldenrod = new Pen(Palette.Goldenrod);
	            }

	            return _goldenrod;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Gray.
        /// </summary>
        public static Pen Gray
	    {
	        // The first read of Gray, after start or after Dispose, pays for one Pen construction.
	        // All later reads until the next Dispose are a null check and a return.
	        get
	        {
	            if (_gray == null)
	            {
	                _gray = new Pen(Palette.Gray);
	            }

	            return _gray;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Green.
        /// </summary>
        public static Pen Green
	    {
	        // Green follows the same lazy pattern; the pen it returns lives until Dispose, however
	        // many callers hold it.
	        get
	        {
	            if (_green == null)
	            {
	                _green = new Pen(Palette.Green);
	            }

	            return _green;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Green-yellow.
        /// </summary>
        public static Pen GreenYellow
	    {
	        get
	        {
	            if (_greenyellow == null)
	            {
	                _greenyellow = new Pen(Palette.GreenYellow);
	            }

	            return _greenyellow;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Honeydew.
        /// </summary>
        public static Pen Honeydew
	    {
	        // Two reads of Honeydew with a Dispose between them return two different Pen objects,
	        // each built from Palette.Honeydew at its own first read.
	        get
	        {
	            if (_honeydew == null)
	            {
	                _honeydew = new Pen(Palette.Honeydew);
	            }

	            return _honeydew;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Hot pink.
        /// </summary>
        public static Pen HotPink
	    {
	        // Any number of colours may be cached at once; reading every property fills all 141
	        // fields, and Dispose then releases all 141 pens.
	        get
	        {
	            if (_hotpink == null)
	            {
	                _hotpink = new Pen(Palette.HotPink);
	            }

	            return _hotpink;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Indian red.
        /// </summary>
        public static Pen IndianRed
	    {
	        get
	        {
	            if (_indianred == null)
	            {
	                _indianred = new Pen(Palette.IndianRed);
	            }

	            return _indianred;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Indigo.
        /// </summary>
        public static Pen Indigo
	    {
	        // Indigo returns the same Pen to every caller between two Dispose calls, so comparing
	        // two results by reference gives true in that window.
	        get
	        {
	            if (_indigo == null)
	            {
	                _indigo = new Pen(Palette.Indigo);
	            }

	            return _indigo;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Ivory.
        /// </summary>
        public static Pen Ivory
	    {
	        get
	        {
	            if (_ivory == null)
	            {
	                _ivory = new Pen(Palette.Ivory);
	            }

	            return _ivory;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Khaki.
        /// </summary>
        public static Pen Khaki
	    {
	        // Khaki and DarkKhaki hold separate pens; one Dispose call releases both only because
	        // it clears every field in a single pass.
	        get
	        {
	            if (_khaki == null)
	            {
	                _khaki = new Pen(Palette.Khaki);
	            }

	            return _khaki;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Lavender.
        /// </summary>
        public static Pen Lavender
	    {
	        // Lavender and LavenderBlush are separate; each getter tests and fills only the field
	        // named after it.
	        get
	        {
	            if (_lavender == null)
	            {
	                _lavender = new Pen(Palette.Lavender);
	            }

	            return _lavender;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Lavender blush.
        /// </summary>
        public static Pen LavenderBlush
	    {
	        get
	        {
	            if (_lavenderblush == null)
	            {
	                _lavenderblush = new Pen(Palette.LavenderBlush);
	            }

	            return _lavenderblush;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Lawn green.
        /// </summary>
        public static Pen LawnGreen
	    {
	        get
	        {
	            if (_lawngreen == null)
	            {
	                _lawngreen = new Pen(Palette.LawnGreen);
	            }

	            return _lawngreen;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Lemon chiffon.
        /// </summary>
        public static Pen LemonChiffon
	    {
	        // LemonChiffon's first read constructs the pen. From then on the getter is a null
	        // check and a return, which is cheap to call from drawing loops.
	        get
	        {
	            if (_lemonchiffon == null)
	            {
	                _lemonchiffon = new Pen(Palette.LemonChiffon);
	            }

	            return _lemonchiffon;
	        }
	    }
 
        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Light blue.
        /// </summary>
        public static Pen LightBlue
	    {
	        // The light variants, starting here with LightBlue, are ordinary entries; nothing
	        // computes them from the darker or plain colours.
	        get
	        {
	            if (_lightblue == null)
	            {
	                _lightblue = new Pen(Palette.LightBlue);
	            }

	            return _lightblue;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Light coral.
        /// </summary>
        public static Pen LightCoral
	    {
	        get
	        {
	            if (_lightcoral == null)
	            {
	                _lightcoral = new Pen(Palette.LightCoral);
	            }

	            return _lightcoral;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Light cyan.
        /// </summary>
        public static Pen LightCyan
	    {
	        get
	        {
	            if (_lightcyan == null)
	            {
	                _lightcyan = new Pen(Palette.LightCyan);
	            }

	            return _lightcyan;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Light golden rod yellow.
        /// </summary>
        public static Pen LightGoldenrodYellow
	    {
	        // The longest property name maps to the longest field name, _lightgoldenrodyellow.
	        // Every field name is its property name in lower case with a leading underscore, which
	        // keeps Dispose and the getters easy to match.
	        get
	        {
	            if (_lightgoldenrodyellow == null)
	            {
	                _lightgoldenrodyellow = new Pen(Palette.LightGoldenrodYellow);
	            }

	            return _lightgoldenrodyellow;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Light gray.
        /// </summary>
        public static Pen LightGray
	    {
	        get
	        {
	            if (_lightgray == null)
	            {
	                _lightgray = new Pen(Palette.LightGray);
	            }

	            return _lightgray;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Light green.
        /// </summary>
        public static Pen LightGreen
	    {
	        get
	        {
	            if (_lightgreen == null)
	            {
	                _lightgreen = new Pen(Palette.LightGreen);
	            }

	            return _lightgreen;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Light pink.
        /// </summary>
        public static Pen LightPink
	    {
	        get
	        {
	            if (_lightpink == null)
	            {
	                _lightpink = new Pen(Palette.LightPink);
	            }

	            return _lightpink;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Light salmon.
        /// </summary>
        public static Pen LightSalmon
	    {
	        get
	        {
	            if (_lightsalmon == null)
	            {
	                _lightsalmon = new Pen(Palette.LightSalmon);
	            }

	            return _lightsalmon;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Light sea green.
        /// </summary>
        public static Pen LightSeaGreen
	    {
	        get
	        {
	            if (_lightseagreen == null)
	            {
	                _lightseagreen = new Pen(Palette.LightSeaGreen);
	            }

	            return _lightseagreen;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Light sky blue.
        /// </summary>
        public static Pen LightSkyBlue
	    {
	        get
	        {
	            if (_lightskyblue == null)
	            {
	                _lightskyblue = new Pen(Palette.LightSkyBlue);
	            }

	            return _lightskyblue;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Light slate gray.
        /// </summary>
        public static Pen LightSlateGray
	    {
	        // LightSlateGray returns the same object that Dispose will later release, so a
	        // reference kept past Dispose points to a released pen.
	        get
	        {
	            if (_lightslategray == null)
	            {
	                _lightslategray = new Pen(Palette.LightSlateGray);
	            }

	            return _lightslategray;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Light steel blue.
        /// </summary>
        public static Pen LightSteelBlue
	    {
	        get
	        {
	            if (_lightsteelblue == null)
	            {
	                _lightsteelblue = new Pen(Palette.LightSteelBlue);
	            }

	            return _lightsteelblue;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Light yellow.
        /// </summary>
        public static Pen LightYellow
	    {
	        get
	        {
	            if (_lightyellow == null)
	            {
	                _lightyellow = new Pen(Palette.LightYellow);
	            }

	            return _lightyellow;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Lime.
        /// </summary>
        public static Pen Lime
	    {
	        // Lime and LimeGreen each own a field; creating one leaves the other null until it is
	        // read.
	        get
	        {
	            if (_lime == null)
	            {
	                _lime = new Pen(Palette.Lime);
	            }

	            return _lime;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Lime green.
        /// </summary>
        public static Pen LimeGreen
	    {
	        get
	        {
	            if (_limegreen == null)
	            {
	                _limegreen = new Pen(Palette.LimeGreen);
	            }

	            return _limegreen;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Linen.
        /// </summary>
        public static Pen Linen
	    {
	        // Linen follows the same sequence as every other getter: null check, build, store and
	        // return.
	        get
	        {
	            if (_linen == null)
	            {
	                _linen = new Pen(Palette.Linen);
	            }

	            return _linen;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Magenta.
        /// </summary>
        public static Pen Magenta
	    {
	        // Magenta and Fuchsia are separate properties with separate fields, so each is built
	        // and released on its own.
	        get
	        {
	            if (_magenta == null)
	            {
	                _magenta = new Pen(Palette.Magenta);
	            }

	            return _magenta;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Maroon.
        /// </summary>
        public static Pen Maroon
	    {
	        // The pen cached by Maroon is released only through Dispose; no getter ever disposes
	        // or replaces a non-null field.
	        get
	        {
	            if (_maroon == null)
	            {
	                _maroon = new Pen(Palette.Maroon);
	            }

	            return _maroon;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Medium aquamarine.
        /// </summary>
        public static Pen MediumAquamarine
	    {
	        // The medium variants, from here to MediumVioletRed, follow the same pattern, each
	        // with its own field and its own Dispose block.
	        get
	        {
	            if (_mediumaquamarine == null)
	            {
	                _mediumaquamarine = new Pen(Palette.MediumAquamarine);
	            }

	            return _mediumaquamarine;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Medium blue.
        /// </summary>
        public static Pen MediumBlue
	    {
	        get
	        {
	            if (_mediumblue == null)
	            {
	                _mediumblue = new Pen(Palette.MediumBlue);
	            }

	            return _mediumblue;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Medium orchid.
        /// </summary>
        public static Pen MediumOrchid
	    {
	        get
	        {
	            if (_mediumorchid == null)
	            {
	                _mediumorchid = new Pen(Palette.MediumOrchid);
	            }

	            return _mediumorchid;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Medium purple.
        /// </summary>
        public static Pen MediumPurple
	    {
	        get
	        {
	            if (_mediumpurple == null)
	            {
	                _mediumpurple = new Pen(Palette.MediumPurple);
	            }

	            return _mediumpurple;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Medium sea green.
        /// </summary>
        public static Pen MediumSeaGreen
	    {
	        get
	        {
	            if (_mediumseagreen == null)
	            {
	                _mediumseagreen = new Pen(Palette.MediumSeaGreen);
	            }

	            return _mediumseagreen;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Medium slate blue.
        /// </summary>
        public static Pen MediumSlateBlue
	    {
	        get
	        {
	            if (_mediumslateblue == null)
	            {
	                _mediumslateblue = new Pen(Palette.MediumSlateBlue);
	            }

	            return _mediumslateblue;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Medium spring green.
        /// </summary>
        public static Pen MediumSpringGreen
	    {
	        get
	        {
	            if (_mediumspringgreen == null)
	            {
	                _mediumspringgreen = new Pen(Palette.MediumSpringGreen);
	            }

	            return _mediumspringgreen;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Medium turquoise.
        /// </summary>
        public static Pen MediumTurquoise
	    {
	        get
	        {
	            if (_mediumturquoise == null)
	            {
	                _mediumturquoise = new Pen(Palette.MediumTurquoise);
	            }

	            return _mediumturquoise;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Medium violet red.
        /// </summary>
        public static Pen MediumVioletRed
	    {
	        get
	        {
	            if (_mediumvioletred == null)
	            {
	                _mediumvioletred = new Pen(Palette.MediumVioletRed);
	            }

	            return _mediumvioletred;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Midnight blue.
        /// </summary>
        public static Pen MidnightBlue
	    {
	        // MidnightBlue is filled on demand like the rest; reading it has no effect on _navy or
	        // any other blue field.
	        get
	        {
	            if (_midnightblue == null)
	            {
	                _midnightblue = new Pen(Palette.MidnightBlue);
	            }

	            return _midnightblue;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Mint cream.
        /// </summary>
        public static Pen MintCream
	    {
	        get
	        {
	            if (_mintcream == null)
	            {
	                _mintcream = new Pen(Palette.MintCream);
	            }

	            return _mintcream;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Misty rose.
        /// </summary>
        public static Pen MistyRose
	    {
	        get
	        {
	            if (_mistyrose == null)
	            {
	                _mistyrose = new Pen(Palette.MistyRose);
	            }

	            return _mistyrose;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Moccasin.
        /// </summary>
        public static Pen Moccasin
	    {
	        // Moccasin's field is never reassigned while it holds a pen; only Dispose empties it.
	        get
	        {
	            if (_moccasin == null)
	            {
	                _moccasin = new Pen(Palette.Moccasin);
	            }

	            return _moccasin;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Navajo white.
        /// </summary>
        public static Pen NavajoWhite
	    {
	        get
	        {
	            if (_navajowhite == null)
	            {
	                _navajowhite = new Pen(Palette.NavajoWhite);
	            }

	            return _navajowhite;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Navy.
        /// </summary>
        public static Pen Navy
	    {
	        // Until the first read of Navy, _navy is null and costs nothing beyond the reference
	        // slot.
	        get
	        {
	            if (_navy == null)
	            {
	                _navy = new Pen(Palette.Navy);
	            }

	            return _navy;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Old lace.
        /// </summary>
        public static Pen OldLace
	    {
	        get
	        {
	            if (_oldlace == null)
	            {
	                _oldlace = new Pen(Palette.OldLace);
	            }

	            return _oldlace;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Olive.
        /// </summary>
        public static Pen Olive
	    {
	        // Olive, OliveDrab and DarkOliveGreen are distinct entries, each built from its own
	        // Palette member.
	        get
	        {
	            if (_olive == null)
	            {
	                _olive = new Pen(Palette.Olive);
	            }

	            return _olive;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Olive drab.
        /// </summary>
        public static Pen OliveDrab
	    {
	        get
	        {
	            if (_olivedrab == null)
	            {
	                _olivedrab = new Pen(Palette.OliveDrab);
	            }

	            return _olivedrab;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Orange.
        /// </summary>
        public static Pen Orange
	    {
	        // Orange, OrangeRed and DarkOrange are three cache entries; reading any one of them
	        // constructs only its own pen.
	        get
	        {
	            if (_orange == null)
	            {
	                _orange = new Pen(Palette.Orange);
	            }

	            return _orange;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Orange red.
        /// </summary>
        public static Pen OrangeRed
	    {
	        get
	        {
	            if (_orangered == null)
	            {
	                _orangered = new Pen(Palette.OrangeRed);
	            }

	            return _orangered;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Orchid.
        /// </summary>
        public static Pen Orchid
	    {
	        get
	        {
	            if (_orchid == null)
	            {
	                _orchid = new Pen(Palette.Orchid);
	            }

	            return _orchid;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Pale golden rod.
        /// </summary>
        public static Pen PaleGoldenrod
	    {
	        // PaleGoldenrod starts the pale variants; like the light, dark and medium families,
	        // each has its own field and Dispose block.
	        get
	        {
	            if (_palegoldenrod == null)
	            {
	                _palegoldenrod = new Pen(Palette.PaleGoldenrod);
	            }

	            return _palegoldenrod;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Pale green.
        /// </summary>
        public static Pen PaleGreen
	    {
	        get
	        {
	            if (_palegreen == null)
	            {
	                _palegreen = new Pen(Palette.PaleGreen);
	            }

	            return _palegreen;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Pale turquoise.
        /// </summary>
        public static Pen PaleTurquoise
	    {
	        get
	        {
	            if (_paleturquoise == null)
	            {
	                _paleturquoise = new Pen(Palette.PaleTurquoise);
	            }

	            return _paleturquoise;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Pale violet red.
        /// </summary>
        public static Pen PaleVioletRed
	    {
	        get
	        {
	            if (_palevioletred == null)
	            {
	                _palevioletred = new Pen(Palette.PaleVioletRed);
	            }

	            return _palevioletred;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Papaya whip.
        /// </summary>
        public static Pen PapayaWhip
	    {
	        get
	        {
	            if (_papayawhip == null)
	            {
	                _papayawhip = new Pen(Palette.PapayaWhip);
	            }

	            return _papayawhip;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Peach puff.
        /// </summary>
        public static Pen PeachPuff
	    {
	        get
	        {
	            if (_peachpuff == null)
	            {
	                _peachpuff = new Pen(Palette.PeachPuff);
	            }

	            return _peachpuff;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Peru.
        /// </summary>
        public static Pen Peru
	    {
	        // Peru's pen is built with the one-argument Pen constructor, like every other cached
	        // pen.
	        get
	        {
	            if (_peru == null)
	            {
	                _peru = new Pen(Palette.Peru);
	            }

	            return _peru;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Pink.
        /// </summary>
        public static Pen Pink
	    {
	        // Whichever caller reads Pink first causes the construction, but the pen then stays in
	        // the cache and is returned to every later caller too.
	        get
	        {
	            if (_pink == null)
	            {
	                _pink = new Pen(Palette.Pink);
	            }

	            return _pink;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Plum.
        /// </summary>
        public static Pen Plum
	    {
	        get
	        {
	            if (_plum == null)
	            {
	                _plum = new Pen(Palette.Plum);
	            }

	            return _plum;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Powder blue.
        /// </summary>
        public static Pen PowderBlue
	    {
	        get
	        {
	            if (_powderblue == null)
	            {
	                _powderblue = new Pen(Palette.PowderBlue);
	            }

	            return _powderblue;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Purple.
        /// </summary>
        public static Pen Purple
	    {
	        // Purple's cached pen outlives any single drawing operation; it is released only when
	        // Dispose runs.
	        get
	        {
	            if (_purple == null)
	            {
	                _purple = new Pen(Palette.Purple);
	            }

	            return _purple;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Red.
        /// </summary>
        public static Pen Red
	    {
	        // Once built, _red is returned without any further check of the pen's state. A pen
	        // released by Dispose never reaches this return, because Dispose also sets the field
	        // to null.
	        get
	        {
	            if (_red == null)
	            {
	                _red = new Pen(Palette.Red);
	            }

	            return _red;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Rosy brown.
        /// </summary>
        public static Pen RosyBrown
	    {
	        get
	        {
	            if (_rosybrown == null)
	            {
	                _rosybrown = new Pen(Palette.RosyBrown);
	            }

	            return _rosybrown;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Royal blue.
        /// </summary>
        public static Pen RoyalBlue
	    {
	        get
	        {
	            if (_royalblue == null)
	            {
	                _royalblue = new Pen(Palette.RoyalBlue);
	            }

	            return _royalblue;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Saddle brown.
        /// </summary>
        public static Pen SaddleBrown
	    {
	        get
	        {
	            if (_saddlebrown == null)
	            {
	                _saddlebrown = new Pen(Palette.SaddleBrown);
	            }

	            return _saddlebrown;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Salmon.
        /// </summary>
        public static Pen Salmon
	    {
	        // Salmon, DarkSalmon and LightSalmon each read their own Palette member once per cache
	        // lifetime.
	        get
	        {
	            if (_salmon == null)
	            {
	                _salmon = new Pen(Palette.Salmon);
	            }

	            return _salmon;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Sandy brown.
        /// </summary>
        public static Pen SandyBrown
	    {
	        get
	        {
	            if (_sandybrown == null)
	            {
	                _sandybrown = new Pen(Palette.SandyBrown);
	            }

	            return _sandybrown;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Sea green.
        /// </summary>
        public static Pen SeaGreen
	    {
	        // SeaGreen's cache slot stays filled across any number of reads; only Dispose changes
	        // it.
	        get
	        {
	            if (_seagreen == null)
	            {
	                _seagreen = new Pen(Palette.SeaGreen);
	            }

	            return _seagreen;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Sea shell.
        /// </summary>
        public static Pen SeaShell
	    {
	        get
	        {
	            if (_seashell == null)
	            {
	                _seashell = new Pen(Palette.SeaShell);
	            }

	            return _seashell;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Sienna.
        /// </summary>
        public static Pen Sienna
	    {
	        get
	        {
	            if (_sienna == null)
	            {
	                _sienna = new Pen(Palette.Sienna);
	            }

	            return _sienna;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Silver.
        /// </summary>
        public static Pen Silver
	    {
	        // The getter has no parameters and no other state, so its result depends only on
	        // whether _silver has been filled since the last Dispose.
	        get
	        {
	            if (_silver == null)
	            {
	                _silver = new Pen(Palette.Silver);
	            }

	            return _silver;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Sky blue.
        /// </summary>
        public static Pen SkyBlue
	    {
	        get
	        {
	            if (_skyblue == null)
	            {
	                _skyblue = new Pen(Palette.SkyBlue);
	            }

	            return _skyblue;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Slate blue.
        /// </summary>
        public static Pen SlateBlue
	    {
	        // SlateBlue's getter returns the stored reference directly, so the cost of later reads
	        // does not depend on what Pen construction costs.
	        get
	        {
	            if (_slateblue == null)
	            {
	                _slateblue = new Pen(Palette.SlateBlue);
	            }

	            return _slateblue;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Slate gray.
        /// </summary>
        public static Pen SlateGray
	    {
	        get
	        {
	            if (_slategray == null)
	            {
	                _slategray = new Pen(Palette.SlateGray);
	            }

	            return _slategray;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Snow.
        /// </summary>
        public static Pen Snow
	    {
	        // Snow shows the simplest lifetime: null, then one Pen built from Palette.Snow on
	        // first read, then null again after Dispose.
	        get
	        {
	            if (_snow == null)
	            {
	                _snow = new Pen(Palette.Snow);
	            }

	            return _snow;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Spring green.
        /// </summary>
        public static Pen SpringGreen
	    {
	        get
	        {
	            if (_springgreen == null)
	            {
	                _springgreen = new Pen(Palette.SpringGreen);
	            }

	            return _springgreen;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Steel blue.
        /// </summary>
        public static Pen SteelBlue
	    {
	        // SteelBlue and LightSteelBlue each keep their own pen; reading both builds two.
	        get
	        {
	            if (_steelblue == null)
	            {
	                _steelblue = new Pen(Palette.SteelBlue);
	            }

	            return _steelblue;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Tan.
        /// </summary>
        public static Pen Tan
	    {
	        get
	        {
	            if (_tan == null)
	            {
	                _tan = new Pen(Palette.Tan);
	            }

	            return _tan;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Teal.
        /// </summary>
        public static Pen Teal
	    {
	        // Teal's branch is taken once per cache lifetime; every other read is only a null
	        // check and a field read.
	        get
	        {
	            if (_teal == null)
	            {
	                _teal = new Pen(Palette.Teal);
	            }

	            return _teal;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Thistle.
        /// </summary>
        public static Pen Thistle
	    {
	        get
	        {
	            if (_thistle == null)
	            {
	                _thistle = new Pen(Palette.Thistle);
	            }

	            return _thistle;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Tomato.
        /// </summary>
        public static Pen Tomato
	    {
	        // Tomato is the last named colour before Transparent; the alphabetical order of the
	        // properties matches both the field list and the Dispose blocks.
	        get
	        {
	            if (_tomato == null)
	            {
	                _tomato = new Pen(Palette.Tomato);
	            }

	            return _tomato;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> that is transparent.
        /// </summary>
        public static Pen Transparent
		{
			// Transparent uses the same lazy cache as the named colours. It is built from
			// Palette.Transparent on first read, returned as is afterwards, and released and
			// cleared by Dispose.
			get
			{
				if (_transparent == null)
				{
					// Like every other getter, this passes the palette value straight to the Pen
					// constructor with no other settings.
					_transparent = new Pen(Palette.Transparent);
				}

				return _transparent;
			}
		}

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Turquoise.
        /// </summary>
        public static Pen Turquoise
	    {
	        get
	        {
	            if (_turquoise == null)
	            {
	                _turquoise = new Pen(Palette.Turquoise);
	            }

	            return _turquoise;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Violet.
        /// </summary>
        public static Pen Violet
	    {
	        // Violet, BlueViolet, DarkViolet and the violet-red colours are all separate entries
	        // with separate fields.
	        get
	        {
	            if (_violet == null)
	            {
	                _violet = new Pen(Palette.Violet);
	            }

	            return _violet;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Wheat.
        /// </summary>
        public static Pen Wheat
	    {
	        // Wheat follows the same sequence; the branch runs only while _wheat is null.
	        get
	        {
	            if (_wheat == null)
	            {
	                _wheat = new Pen(Palette.Wheat);
	            }

	            return _wheat;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing White.
        /// </summary>
        public static Pen White
	    {
	        // White's pen, once created, is the single instance every caller receives until the
	        // next Dispose, which clears _white so the next read builds another.
	        get
	        {
	            if (_white == null)
	            {
	                _white = new Pen(Palette.White);
	            }

	            return _white;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing White smoke.
        /// </summary>
        public static Pen WhiteSmoke
	    {
	        // WhiteSmoke and White are separate entries; the cached White pen is never reused for
	        // WhiteSmoke.
	        get
	        {
	            if (_whitesmoke == null)
	            {
	                _whitesmoke = new Pen(Palette.WhiteSmoke);
	            }

	            return _whitesmoke;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Yellow.
        /// </summary>
        public static Pen Yellow
	    {
	        // Yellow fills _yellow; YellowGreen, LightYellow and GreenYellow each fill their own
	        // fields and do not share this pen.
	        get
	        {
	            if (_yellow == null)
	            {
	                _yellow = new Pen(Palette.Yellow);
	            }

	            return _yellow;
	        }
	    }

        /// <summary>
        ///     Gets a <see cref="Pen" /> representing Yellow-green.
        /// </summary>
        public static Pen YellowGreen
	    {
	        // This is the last of the 141 getters. Each of them, from AliceBlue to here, runs the
	        // same sequence: null check, construction from Palette, store and return.
	        get
	        {
	            if (_yellowgreen == null)
	            {
	                // Palette.YellowGreen is read only when this line runs, which is on the first
	                // read after the class is first used or after Dispose.
	                _yellowgreen = new Pen(Palette.YellowGreen);
	            }

	            // Returns the cached pen; between Dispose calls this is the same object on every
	            // read.
	            return _yellowgreen;
	        }
	    }

        #endregion
    }
}

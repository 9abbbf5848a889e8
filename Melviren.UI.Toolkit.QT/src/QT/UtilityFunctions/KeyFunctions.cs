/*
 * Translates key values between the toolkit Keys enum and the Qt Keys enum in both directions.
 * Each value is split into a key-code part and a modifier part with the enums' mask members.
 * Keypad keys and shifted symbol keys are remapped through explicit switch tables, and everything
 * else crosses by member name through ToString and Enum.Parse, so a matching name must exist in
 * the target enum. The Qt-to-toolkit direction also maps Backtab, and the toolkit-to-Qt direction
 * folds left and right Shift into one key.
 */
using System;

using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Toolkit.QT.UtilityFunctions
{
	internal class KeyFunctions
	{
		internal static Keys ConvertMelvirenKeysToQtKeys(Melmedex.UI.Toolkit.Keys melvirenKeys)
		{
			// The KeyCode and Modifiers mask members separate the key from its modifier flags, so
			// the switches below compare only the key and the modifiers are translated separately
			// by name.
			Melmedex.UI.Toolkit.Keys key = melvirenKeys & Melmedex.UI.Toolkit.Keys.KeyCode;
			Melmedex.UI.Toolkit.Keys modifiers = melvirenKeys & Melmedex.UI.Toolkit.Keys.Modifiers;

			switch(key)
			{
				// Keypad keys are expressed as the matching main-keyboard Qt code plus
				// KeypadModifier, with the modifiers carried over by name. For example, NumPad7
				// with Control becomes Qt D7 | KeypadModifier | Control.
				case (Melmedex.UI.Toolkit.Keys.Decimal):
					{
						return Keys.OemPeriod | Keys.KeypadModifier | (Keys)Enum.Parse(typeof(Keys), modifiers.ToString(), false);
					}
				case (Melmedex.UI.Toolkit.Keys.Divide):
					{
						return Keys.OemQuestion | Keys.KeypadModifier | (Keys)Enum.Parse(typeof(Keys), modifiers.ToString(), false);
					}
				case (Melmedex.UI.Toolkit.Keys.NumPad0):
					{
						return Keys.D0 | Keys.KeypadModifier | (Keys)Enum.Parse(typeof(Keys), modifiers.ToString(), false);
					} 
				case (Melmedex.UI.Toolkit.Keys.NumPad1):
					{
						return Keys.D1 | Keys.KeypadModifier | (Keys)Enum.Parse(typeof(Keys), modifiers.ToString(), false);
					} 
				case (Melmedex.UI.Toolkit.Keys.NumPad2):
					{
						return Keys.D2 | Keys.KeypadModifier | (Keys)Enum.Parse(typeof(Keys), modifiers.ToString(), false);
					} 
				case (Melmedex.UI.Toolkit.Keys.NumPad3):
					{
						return Keys.D3 | Keys.KeypadModifier | (Keys)Enum.Parse(typeof(Keys), modifiers.ToString(), false);
					} 
				case (Melmedex.UI.Toolkit.Keys.NumPad4):
					{
						return Keys.D4 | Keys.KeypadModifier | (Keys)Enum.Parse(typeof(Keys), modifiers.ToString(), false);
					} 
				case (Melmedex.UI.Toolkit.Keys.NumPad5):
					{
						return Keys.D5 | Keys.KeypadModifier | (Keys)Enum.Parse(typeof(Keys), modifiers.ToString(), false);
					} 
				case (Melmedex.UI.Toolkit.Keys.NumPad6):
					{
						return Keys.D6 | Keys.KeypadModifier | (Keys)Enum.Parse(typeof(Keys), modifiers.ToString(), false);
					} 
				case (Melmedex.UI.Toolkit.Keys.NumPad7):
					{
						return Keys.D7 | Keys.KeypadModifier | (Keys)Enum.Parse(typeof(Keys), modifiers.ToString(), false);
					} 
				case (Melmedex.UI.Toolkit.Keys.NumPad8):
					{
						return Keys.D8 | Keys.KeypadModifier | (Keys)Enum.Parse(typeof(Keys), modifiers.ToString(), false);
					} 
				case (Melmedex.UI.Toolkit.Keys.NumPad9):
					{
						return Keys.D9 | Keys.KeypadModifier | (Keys)Enum.Parse(typeof(Keys), modifiers.ToString(), false);
					} 
				// Both Shift keys give the same Qt ShiftKey, so the reverse conversion cannot tell
				// which side was pressed.
				case (Melmedex.UI.Toolkit.Keys.LShiftKey):
					{
						return Keys.ShiftKey;
					}
				case (Melmedex.UI.Toolkit.Keys.RShiftKey):
					{
						return Keys.ShiftKey;
					}
				default:
					{
						// With Shift held, digit and punctuation keys become the symbol Qt reports
						// for the shifted key, and the modifiers, including Shift, are kept. For
						// example, Shift+D2 becomes AtSymbol | Shift.
						if ((melvirenKeys & Melmedex.UI.Toolkit.Keys.Shift) != 0)
						{
							Keys qtModifiers = (Keys)Enum.Parse(typeof(Keys), modifiers.ToString(), false);
						
							switch(key)
							{
								case (Melmedex.UI.Toolkit.Keys.Oemtilde):
									{
										return Keys.Tilde | qtModifiers;
									}
								case (Melmedex.UI.Toolkit.Keys.D1):
									{
										return Keys.ExclamationMark | qtModifiers;
									}
								case (Melmedex.UI.Toolkit.Keys.D2):
									{
										return Keys.AtSymbol | qtModifiers;
									}
								case (Melmedex.UI.Toolkit.Keys.D3):
									{
										return Keys.PoundSign | qtModifiers;
									}
								case (Melmedex.UI.Toolkit.Keys.D4):
									{
										return Keys.DollarSign | qtModifiers;
									}
								case (Melmedex.UI.Toolkit.Keys.D5):
									{
										return Keys.PercentSign | qtModifiers;
									}
								case (Melmedex.UI.Toolkit.Keys.D6):
									{
										return Keys.Carot | qtModifiers;
									}
								case (Melmedex.UI.Toolkit.Keys.D7):
									{
										return Keys.Ampersand | qtModifiers;
									}
								case (Melmedex.UI.Toolkit.Keys.D8):
									{
										// Shift+D8 uses Qt's Multiply code; the reverse path maps
										// Multiply back to D8 only when Shift is set.
										return Keys.Multiply | qtModifiers;
									}
								case (Melmedex.UI.Toolkit.Keys.D9):
									{
										return Keys.LeftParenthesis | qtModifiers;
									}
								case (Melmedex.UI.Toolkit.Keys.D0):
									{
										return Keys.RightParanthesis | qtModifiers;
									}
								// The toolkit Subtract key, not an OEM minus key, is the one
								// treated as producing the underscore.
								case (Melmedex.UI.Toolkit.Keys.Subtract):
									{
										return Keys.Underscore | qtModifiers;
									}
								case (Melmedex.UI.Toolkit.Keys.Oemplus):
									{
										return Keys.Add | qtModifiers;
									}
								case (Melmedex.UI.Toolkit.Keys.OemOpenBrackets):
									{
										return Keys.LeftBrace | qtModifiers;
									}
								case (Melmedex.UI.Toolkit.Keys.OemCloseBrackets):
									{
										return Keys.RightBrace | qtModifiers;
									}
								case (Melmedex.UI.Toolkit.Keys.OemPipe):
									{
										return Keys.Bar | qtModifiers;
									}
								case (Melmedex.UI.Toolkit.Keys.OemSemicolon):
									{
										return Keys.Colon | qtModifiers;
									}
								case (Melmedex.UI.Toolkit.Keys.OemQuotes):
									{
										return Keys.DoubleQuotes | qtModifiers;
									}
								case (Melmedex.UI.Toolkit.Keys.Oemcomma):
									{
										return Keys.LessThan | qtModifiers;
									}
								case (Melmedex.UI.Toolkit.Keys.OemPeriod):
									{
										return Keys.GreaterThan | qtModifiers;
									}
								case (Melmedex.UI.Toolkit.Keys.OemQuestion):
									{
										return Keys.QuestionMark | qtModifiers;
									}
								default: 
									{
										// Shifted keys without a table entry leave the inner
										// switch and take the generic name conversion below.
										break;
									}
							}
						}

						// The whole value, modifiers included, is converted by name; a flag
						// combination such as "A, Shift" parses back into the same combined flags.
						// Unlike the reverse direction, there is no catch here, so an exception
						// from Enum.Parse reaches the caller.
						return (Keys)Enum.Parse(typeof(Keys), melvirenKeys.ToString(), false);
					}
			}
		}

		// The QT enumerations are broken up into parts. Half of the enum
		// is things that represent key codes, the other half represents 
		// key modifiers. This function combines them individually.
		internal static Melmedex.UI.Toolkit.Keys ConvertQtKeysToMelvirenKeys(Keys qtKeys)
		{
			// Assigned only by the final parse, after the branches below have normalised qtKeys.
			Melmedex.UI.Toolkit.Keys parsedMelvirenKeys;
			// A set KeypadModifier flag marks a keypad key; this branch is checked first, so a
			// shifted keypad key is never treated as a shifted symbol.
			if((qtKeys & Keys.KeypadModifier) != 0)
			{
				Keys key = qtKeys & Keys.KeyCode;
				// The modifiers are also masked with KeypadModifierStripper, so only bits present
				// in both masks reach the name-based parse.
				Keys modifiers = qtKeys & Keys.Modifiers & Keys.KeypadModifierStripper;
			
				switch(key)
				{
					// Reverses the keypad table. For example, Qt D7 | KeypadModifier | Control
					// becomes NumPad7 | Control.
					case (Keys.OemPeriod):
					{
						return Melmedex.UI.Toolkit.Keys.Decimal | (Melmedex.UI.Toolkit.Keys)Enum.Parse(typeof(Melmedex.UI.Toolkit.Keys), modifiers.ToString(), false);
					}
					case (Keys.OemQuestion):
					{
						return Melmedex.UI.Toolkit.Keys.Divide | (Melmedex.UI.Toolkit.Keys)Enum.Parse(typeof(Melmedex.UI.Toolkit.Keys), modifiers.ToString(), false);
					}
					case (Keys.D0):
					{
						return Melmedex.UI.Toolkit.Keys.NumPad0 | (Melmedex.UI.Toolkit.Keys)Enum.Parse(typeof(Melmedex.UI.Toolkit.Keys), modifiers.ToString(), false);
					} 
					case (Keys.D1):
					{
						return Melmedex.UI.Toolkit.Keys.NumPad1 | (Melmedex.UI.Toolkit.Keys)Enum.Parse(typeof(Melmedex.UI.Toolkit.Keys), modifiers.ToString(), false);
					} 
					case (Keys.D2):
					{
						return Melmedex.UI.Toolkit.Keys.NumPad2 | (Melmedex.UI.Toolkit.Keys)Enum.Parse(typeof(Melmedex.UI.Toolkit.Keys), modifiers.ToString(), false);
					} 
					case (Keys.D3):
					{
						return Melmedex.UI.Toolkit.Keys.NumPad3 | (Melmedex.UI.Toolkit.Keys)Enum.Parse(typeof(Melmedex.UI.Toolkit.Keys), modifiers.ToString(), false);
					} 
					case (Keys.D4):
					{
						return Melmedex.UI.Toolkit.Keys.NumPad4 | (Melmedex.UI.Toolkit.Keys)Enum.Parse(typeof(Melmedex.UI.Toolkit.Keys), modifiers.ToString(), false);
					} 
					case (Keys.D5):
					{
						return Melmedex.UI.Toolkit.Keys.NumPad5 | (Melmedex.UI.Toolkit.Keys)Enum.Parse(typeof(Melmedex.UI.Toolkit.Keys), modifiers.ToString(), false);
					} 
					case (Keys.D6):
					{
						return Melmedex.UI.Toolkit.Keys.NumPad6 | (Melmedex.UI.Toolkit.Keys)Enum.Parse(typeof(Melmedex.UI.Toolkit.Keys), modifiers.ToString(), false);
					} 
					case (Keys.D7):
					{
						return Melmedex.UI.Toolkit.Keys.NumPad7 | (Melmedex.UI.Toolkit.Keys)Enum.Parse(typeof(Melmedex.UI.Toolkit.Keys), modifiers.ToString(), false);
					} 
					case (Keys.D8):
					{
						return Melmedex.UI.Toolkit.Keys.NumPad8 | (Melmedex.UI.Toolkit.Keys)Enum.Parse(typeof(Melmedex.UI.Toolkit.Keys), modifiers.ToString(), false);
					} 
					case (Keys.D9):
					{
						return Melmedex.UI.Toolkit.Keys.NumPad9 | (Melmedex.UI.Toolkit.Keys)Enum.Parse(typeof(Melmedex.UI.Toolkit.Keys), modifiers.ToString(), false);
					}
					default:
					{
						// Other keypad keys are rebuilt from the key and the masked modifiers and
						// then go through the generic parse.
						qtKeys = key | modifiers;
						break;
					}
				} 
			}
			else if((qtKeys & Keys.Shift) != 0)
			{
				Keys key = qtKeys & Keys.KeyCode;
				Keys modifiers = qtKeys & Keys.Modifiers;

				switch(key)
				{
					case (Keys.Tilde):
					{
						qtKeys = Keys.Oemtilde | modifiers;
						break;
					}
					case (Keys.ExclamationMark):
					{
						qtKeys = Keys.D1 | modifiers;
						break;
					} 
					case (Keys.AtSymbol):
					{
						qtKeys = Keys.D2 | modifiers;
						break;
					} 
					case (Keys.PoundSign):
					{
						qtKeys = Keys.D3 | modifiers;
						break;
					} 
					case (Keys.DollarSign):
					{
						qtKeys = Keys.D4 | modifiers;
						break;
					} 
					case (Keys.PercentSign):
					{
						qtKeys = Keys.D5 | modifiers;
						break;
					} 
					case (Keys.Carot):
					{
						qtKeys = Keys.D6 | modifiers;
						break;
					} 
					case (Keys.Ampersand):
					{
						qtKeys = Keys.D7 | modifiers;
						break;
					} 
					case (Keys.Multiply):
					{
						qtKeys = Keys.D8 | modifiers;
						break;
					} 
					case (Keys.LeftParenthesis):
					{
						qtKeys = Keys.D9 | modifiers;
						break;
					}
					case (Keys.RightParanthesis):
					{
						qtKeys = Keys.D0 | modifiers;
						break;
					}
					case (Keys.Underscore):
					{
						qtKeys = Keys.Subtract | modifiers;
						break;
					}
					case (Keys.Add):
					{
						qtKeys = Keys.Oemplus | modifiers;
						break;
					}
					case (Keys.LeftBrace):
					{
						qtKeys = Keys.OemOpenBrackets | modifiers;
						break;
					}
					case (Keys.RightBrace):
					{
						qtKeys = Keys.OemCloseBrackets | modifiers;
						break;
					}
					case (Keys.Bar):
					{
						qtKeys = Keys.OemPipe | modifiers;
						break;
					}
					case (Keys.Colon):
					{
						qtKeys = Keys.OemSemicolon | modifiers;
						break;
					}
					case (Keys.DoubleQuotes):
					{
						qtKeys = Keys.OemQuotes | modifiers;
						break;
					}
					case (Keys.LessThan):
					{
						qtKeys = Keys.Oemcomma | modifiers;
						break;
					}
					case (Keys.GreaterThan):
					{
						qtKeys = Keys.OemPeriod | modifiers;
						break;
					}
					case (Keys.QuestionMark):
					{
						qtKeys = Keys.OemQuestion | modifiers;
						break;
					}
					case (Keys.Backtab):
					{
						// Shift is already among the kept modifiers, because this branch requires
						// it, so Backtab comes out as Shift+Tab.
						qtKeys = Keys.Tab | modifiers;	// need a shift button combo for this
						break;
					}
					default:
					{
						// Unlisted shifted keys keep their value and are converted by name below.
						break;
					}	
				}
			}

			// Generic conversion by member name. Any exception from Enum.Parse is caught and
			// turned into Keys.None, so callers never see a parse failure from this direction.
			try
			{
				parsedMelvirenKeys = (Melmedex.UI.Toolkit.Keys)Enum.Parse(typeof(Melmedex.UI.Toolkit.Keys), qtKeys.ToString());
			}
			catch
			{
				parsedMelvirenKeys = Melmedex.UI.Toolkit.Keys.None;
			}

			return parsedMelvirenKeys;
		}

		internal static Melmedex.UI.Toolkit.Keys ConvertQtKeysToMelvirenKeys(int keyData, int modifiers)
		{
			// The key code and modifier ints arrive separately and are ORed into one value before
			// conversion; for example, keyData A with a Shift modifier becomes A | Shift.
			return ConvertQtKeysToMelvirenKeys((Keys)(keyData | modifiers));
		}
	}
}

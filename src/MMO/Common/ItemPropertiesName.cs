/*
 * Fixed string keys used to name item properties.
 */
using UnityEngine;

namespace MMO.Common
{
	public class ItemPropertiesName
	{
		public static readonly string Name = "name";
		public static readonly string Xp = "xp";
		public static readonly string Ai = "ai";
		public static readonly string State = "state";
		public static readonly string Aim = "aim";
	}
}

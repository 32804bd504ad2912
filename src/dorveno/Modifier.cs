/*
 * A data holder for one stat modifier: which value it targets, how it is applied, and by how much.
 */
using UnityEngine;
using System;

namespace dorveno
{
	public class Modifier
	{
        public EValueType ValueType
        {
            get;
            set;
        }
        public EApplyType ApplyType
        {
            get;
            set;
        }
		public float Value { get; set; }
	}
}

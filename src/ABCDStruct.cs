/*
 * Four unsigned 32-bit words, A to D, laid out sequentially in declaration order.
 */
using UnityEngine;
using System.Runtime.InteropServices;


using LormeVel.FLE;

[StructLayout(LayoutKind.Sequential)]
internal struct ABCDStruct {
	public uint A, B, C, D;
}

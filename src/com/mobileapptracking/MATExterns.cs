/*
 * Declares an empty internal class in the com.mobileapptracking namespace.
 */
using UnityEngine;

namespace com.mobileapptracking
{
	internal class MATExterns
	{
	}
}

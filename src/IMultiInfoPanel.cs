/*
 * Declares an empty UIControllBase subclass with no members of its own.
 */
using UnityEngine;

public class IMultiInfoPanel : UIControllBase
{
}

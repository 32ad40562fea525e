/*
 * Subclass of UIControllBase that adds no members or behavior of its own.
 */
using UnityEngine;

public class IMultiDialog : UIControllBase {
}

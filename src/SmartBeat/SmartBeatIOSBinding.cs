/*
 * Declares an empty class with no members in the SmartBeat namespace.
 */
using UnityEngine;

namespace SmartBeat {
public class SmartBeatIOSBinding {

}
}

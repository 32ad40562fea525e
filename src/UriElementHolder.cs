/*
 * Component that keeps one UriElement on its game object.
 */
using UnityEngine;

public class UriElementHolder : MonoBehaviour
{
    public UriElement element;
}

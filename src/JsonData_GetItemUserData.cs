/*
 * Declares an empty JsonData subclass that adds no members.
 */
using UnityEngine;
using LitJson;

public class JsonData_GetItemUserData : JsonData {
}

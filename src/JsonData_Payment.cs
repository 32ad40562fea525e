/*
 * A JsonData subclass adding no members, only a distinct type.
 */
using LitJson;

public class JsonData_Payment : JsonData { }

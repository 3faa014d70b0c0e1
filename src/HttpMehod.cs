/// <summary>
/// Two request methods: POST is 0 and GET is 1.
/// </summary>
public enum HttpMehod {POST, GET}

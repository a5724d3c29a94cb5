/*
 * Serializable wrapper around a single string field named save.
 */
using System;

[Serializable]
public class OperationsSave {
	public string save;
}

/*
 * Empty PropertyAttribute subclass that marks fields; it carries no data.
 */
using UnityEngine;

public class ReadOnlyAttribute: PropertyAttribute { }

/*
 * Marks one field per declaration with a reference type and a path kind, both fixed at
 * construction and exposed read-only; the attribute does not pass to subclasses.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
public class AssetPathAttribute : PropertyAttribute
{
    private PathType _pathType;
    private Type _referenceType;

    public PathType pathType => _pathType;

    public Type referenceType => _referenceType;

    public AssetPathAttribute(Type referenceType)
    {
        _referenceType = referenceType;
        // Without an explicit path kind, paths are treated as Project paths.
        _pathType      = PathType.Project;
    }

    public AssetPathAttribute(Type referenceType, PathType pathType)
    {
        _referenceType = referenceType;
        _pathType      = pathType;
    }
        
    public enum PathType
    {
        Project,
        Resources
    }
}

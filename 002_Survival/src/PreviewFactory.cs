/*
 * Creates one preview object per construction uid and returns the same object on later calls.
 */
using System.Collections.Generic;
using Construct.Model;
using Survival.Controllers;
using UnityEngine;
using ModestTree;

public class PreviewFactory
{
    private readonly Dictionary<string, GameObject> _meshes = new Dictionary<string, GameObject>();
    
    public GameObject Get(Construction construction)
    {
        if (_meshes.ContainsKey(construction.Uid))
        {
            return _meshes[construction.Uid];
        }
        
        // Built from the level-0 prefab. Colliders become triggers, scale is multiplied by Scale
        // once because the object is cached, and any LadderController is disabled. The object is
        // tagged BuildPreview on the Default layer.
        var meshInstance = Object.Instantiate(construction.Prefab(0));
        meshInstance.GetComponents<Collider>().ForEach(c => c.isTrigger = true);
        meshInstance.transform.localScale = meshInstance.transform.localScale * construction.Scale;
        meshInstance.transform.localPosition = Vector3.zero;
        var ladderController = meshInstance.GetComponent<LadderController>();
        if (ladderController != null)
            ladderController.enabled = false;
        meshInstance.tag = "BuildPreview";
        meshInstance.layer = LayerMask.NameToLayer("Default");
        _meshes[construction.Uid] = meshInstance;

        return _meshes[construction.Uid];
    }
}

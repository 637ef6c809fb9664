using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Lazy singleton; every scaling job is a component added to one hidden GameObject that survives
/// scene loads.
/// </summary>
public class ModelScaler
{

	private static ModelScaler _instance;

	private GameObject scalerObj = null;

	/// <summary>
	/// Maps each model to its running scaler so one model never has two scale jobs at once.
	/// </summary>
	private Dictionary<GameObject,ModelScaleUtils> modelList = null;

    private ModelScaler()
	{
		scalerObj = new GameObject();
        GameObject.DontDestroyOnLoad(scalerObj);
        scalerObj.name = "ModelScaler";
		modelList = new Dictionary<GameObject, ModelScaleUtils> ();
	}

	public static ModelScaler instance 
	{
		get 
		{
			if(_instance == null) _instance = new ModelScaler();
			return _instance;
		}
	}

	/// <summary>
	/// Ses the complete.
	/// 		  当模型动画完成后调用此方法
	/// </summary>
	/// <param name="model">Model.</param>
	public void ScaleComplete(GameObject model)
	{
		foreach(KeyValuePair<GameObject,ModelScaleUtils> kv in modelList)
		{
			if(kv.Key == model)
			{
				kv.Value.destroyThis();
				// Removing while enumerating is allowed here only because the loop breaks right
				// after.
				modelList.Remove(kv.Key);
				break;
			}
		}
	}

	private void CheckIsNeedBreak(GameObject model)
	{
		foreach(KeyValuePair<GameObject,ModelScaleUtils> kv in modelList)
		{
			if(kv.Key == model)
			{
				// A destroyed component compares equal to null in Unity; such an entry has no job
				// to stop and is only removed.
				if(kv.Value == null)
				{
					modelList.Remove(kv.Key);
					break;
				}

				kv.Value.destroyThis();
				modelList.Remove(kv.Key);
				break;
			}
		}
	}

	/// <summary>
	/// Scales the model.
	/// 		放大或缩小物体
	/// </summary>
	/// <param name="model">Model.</param>
	/// <param name="size">Size.</param>
	public void ScaleModel(GameObject model,Vector3 size,AnimationCurve animCurve = null)
	{
        // Stops any earlier job on the same model first, otherwise Add would throw on the
        // duplicate key.
        CheckIsNeedBreak(model);
		ModelScaleUtils modelScale = scalerObj.AddComponent<ModelScaleUtils>();
        if(modelScale!=null)
        {
            // Without a curve the component keeps its own default scaleCurve.
            if(animCurve!=null) modelScale.scaleCurve = animCurve;
            modelList.Add(model, modelScale);
		    modelScale.ScaleModel(model,size);
        }
	}
}

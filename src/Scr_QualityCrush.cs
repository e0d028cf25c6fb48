/*
 * Renders each camera frame through a material built from the "Image Effects/Quality Crush"
 * shader, feeding it a pixel grid size and a colour-level count. Start builds the material, Update
 * pushes both values every frame, OnRenderImage blits through the material, and OnDestroy frees
 * it.
 */
using UnityEngine;
public class Scr_QualityCrush : MonoBehaviour
{
	public Shader imageEffect;

	public Vector2 screenResolution = new Vector2(320f, 240f);

	public float colorResolution = 5f;

	public bool autoResolution;

	private Material m_mat;

	private void Start()
	{
		if (Shader.Find("Image Effects/Quality Crush") != null)
		{
			imageEffect = Shader.Find("Image Effects/Quality Crush");
		}
		else
		{
			Debug.LogWarning("A shader is missing: Quality Crush could not be found in your shaders list. Are you sure it's still there?");
		}
		// If the shader lookup fails, imageEffect keeps whatever was assigned in the Inspector.
		m_mat = new Material(imageEffect);
	}

	private void OnDestroy()
	{
		// The material made in Start belongs to this component.
		Destroy(m_mat);
	}

	private void Update()
	{
		if (autoResolution)
		{
			m_mat.SetInt("_ResolutionX", Screen.width);
			m_mat.SetInt("_ResolutionY", Screen.height);
		}
		else
		{
			m_mat.SetInt("_ResolutionX", (int)screenResolution.x);
			m_mat.SetInt("_ResolutionY", (int)screenResolution.y);
		}
		// Zero or negative colorResolution is sent as 1.
		m_mat.SetFloat("_Colors", (colorResolution <= 0f) ? 1f : colorResolution);
	}

	private void OnRenderImage(RenderTexture src, RenderTexture dest)
	{
		Graphics.Blit(src, dest, m_mat);
	}
}

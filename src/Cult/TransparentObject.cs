/*
 * Lets a model be faded out and restored, and forwards clicks on it to unit selection. Start
 * gathers the materials on this object's and its children's renderers, skipping the Neon and
 * billboard instances by name, and records each material's shader in the same order. HideObject
 * swaps those materials to a transparent shader with a faint _Transparent color; ShowObject puts
 * back each recorded shader by index. Clicks not over layer 5, per the pointer checker, raycast
 * from the camera and try to select each hit on-map object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Cult
{
  public class TransparentObject : MonoBehaviour
  {
    private Renderer[] renderers;
    private Shader transparentShader;
    private List<string> materialNames;
    private List<GameObject> particles;
    private List<Renderer> allRenderers;
    public List<Material> allMaterials;
    public List<Shader> allShaders;
    public List<Color> allColors;


    // Use this for initialization
    void Start()
    {
      allColors = new List<Color>();
      materialNames = new List<string>();
      materialNames.Add("Neon (Instance)");
      // Excluded names are material instance names: Neon plus Billboard0_0 through Billboard2_24,
      // 76 in total.
      for (int i = 0; i < 3; i++)
      {
        for (int j = 0; j < 25; j++)
        {
          string billboardMaterialName = "Billboard" + i + "_" + j + " (Instance)";
          materialNames.Add(billboardMaterialName);
        }
      }

      particles = new List<GameObject>();
      transparentShader = Shader.Find("RalnoFen/Transparent");
      renderers = transform.GetComponentsInChildren<Renderer>();
      allRenderers = new List<Renderer>();
      Renderer[] ownRenderers = transform.GetComponents<Renderer>();
      foreach (Renderer ownRenderer in ownRenderers)
      {
        allRenderers.Add(ownRenderer);
      }
      foreach (Renderer rendererInChildren in renderers)
      {
        allRenderers.Add(rendererInChildren);
      }
      foreach (Renderer objectRenderer in allRenderers)
      {
        // Renderer.materials yields per-renderer material copies, so the shader swaps below affect
        // only these renderers.
        foreach (Material material in objectRenderer.materials)
        {
          if (!materialNames.Contains(material.name))
          {
            // allMaterials and allShaders are appended to, not created, so they must already hold
            // list instances when Start runs.
            allMaterials.Add(material);
          }
        }
      }
      foreach (Material allMaterial in allMaterials)
      {
        allShaders.Add(allMaterial.shader);
      }
    }

    public void HideObject()
    {
      foreach (GameObject particle in particles)
      {
        particle.SetActive(value: false);
      }
      foreach (Material allMaterial in allMaterials)
      {
        allMaterial.shader = transparentShader;
        allMaterial.SetColor("_Transparent", new Color(0f, 0f, 0f, 0.1f));
      }
    }

    public void ShowObject()
    {
      foreach (GameObject particle in particles)
      {
        particle.SetActive(value: true);
      }
      int materialIndex = 0;
      foreach (Material allMaterial in allMaterials)
      {
        // Relies on allShaders being filled in the same order as allMaterials during Start.
        allMaterial.shader = allShaders[materialIndex];
        allMaterial.SetColor("_Transparent", new Color(0f, 0f, 0f, 0f));
        materialIndex++;
      }
    }

    void OnMouseDown()
    {
      Clicked();
    }

    private void Clicked()
    {
      if (!EventSystem.current.gameObject.GetComponent<MousePointerUIChecker>().isMouseOverLayer(5))
      {

        Ray ray = CGC.i.mainCamera.ScreenPointToRay(Input.mousePosition);
        var hits = Physics.RaycastAll(ray, 1000f);

        var sortedHits = new List<RaycastHit>(hits);
        sortedHits.Sort((a, b) => a.distance > b.distance ? -1 : 1);

        foreach (var hit in hits)
        {
          OnMapObject mo = hit.collider.gameObject.GetComponent<OnMapObject>();
          if (mo != null)
          {
            // Every hit carrying an OnMapObject is offered for selection, in the order RaycastAll
            // returned.
            CGC.i.PlayersControler.localPlayer.TryToSelect(mo);
          }
        }
      }
    }
  }
}

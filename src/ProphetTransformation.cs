/*
 * Holds renderer references for the prophet's body, coat and staff and for the VIP's body and
 * briefcase.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProphetTransformation : MonoBehaviour
{
    public Renderer prophetBody;
    public Renderer prophetCoat;
    public Renderer prophetStaff;

    public Renderer vipBody;
    public Renderer vipBriefcase;
}

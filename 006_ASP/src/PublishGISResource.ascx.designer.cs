using System;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;
using Image = System.Web.UI.WebControls.Image;
using CallbackButton = ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButton;
using CallbackButtonClickEventHandler = ESRI.ArcGIS.ADF.Web.UI.WebControls.CallbackButtonClickEventHandler;

public partial class Modules_Services_Wizard_PublishGISResource
{
    private const string ResourceClass = "ManagerResources";

    protected CallbackButton btnValidateGISResource;
    protected CallbackButton btnFinishWizard;
    protected Panel PublishGISResourcePanel;
    protected Label Label1;
    protected Label Label2;
    protected Image imgBrowse;
    protected Label lblResourceTip;
    protected Label Label3;
    protected Label Label4;
    protected Label Label5;
    protected DropDownList drlFolders;
    protected Button btnNext1;
    protected Button btnCancel;
    protected Label Label6;
    protected Label Label7;
    protected Button btnPrev2;
    protected Button btnNext2;
    protected Button btnCancel2;
    protected Label Label8;
    protected Button Button1;
    protected Button Button2;
    protected Button Button3;
    protected Button btnBrowser;
    protected Panel browserPanel;
    protected AjaxControlToolkit.ModalPopupExtender browserModalDialogExtender;

    /// <summary>The controls are built during Init, so that the callback buttons are in the tree when their callbacks
    /// are raised.</summary>
    protected override void OnInit(EventArgs e)
    {
        base.OnInit(e);
        BuildControls();
    }

    private string GetResourceText(string key)
    {
        return Convert.ToString(GetGlobalResourceObject(ResourceClass, key), CultureInfo.CurrentCulture);
    }

    private Label CreateLabel(string id, string resourceKey)
    {
        Label label = new Label();
        if (id != null)
            label.ID = id;
        label.Text = GetResourceText(resourceKey);
        return label;
    }

    private Button CreateButton(string id, string onClientClick, string resourceKey)
    {
        Button button = new Button();
        button.ID = id;
        button.OnClientClick = onClientClick;
        button.Text = GetResourceText(resourceKey);
        return button;
    }

    private void BuildControls()
    {
        btnValidateGISResource = new CallbackButton();
        btnValidateGISResource.ID = "btnValidateGISResource";
        btnValidateGISResource.CallbackArgumentsJavaScript = "'path='+PublishWizard.ResourcePath+'&folder='+PublishWizard.Folder+'&name='+PublishWizard.ServiceName+'&isNewFolder='+PublishWizard.UseNewFolder+'&isRDS='+PublishWizard.IsRasterDataSet+'&isToolbox='+PublishWizard.IsToolbox+'&serviceJSON='+g_serviceJSON";
        ((IAttributeAccessor)btnValidateGISResource).SetAttribute("style", "display:none");
        btnValidateGISResource.Clicked += new CallbackButtonClickEventHandler(ValidateResource);
        Controls.Add(btnValidateGISResource);

        btnFinishWizard = new CallbackButton();
        btnFinishWizard.ID = "btnFinishWizard";
        btnFinishWizard.CallbackArgumentsJavaScript = "'path='+PublishWizard.ResourcePath+'&folder='+PublishWizard.Folder+'&name='+PublishWizard.ServiceName+'&isNewFolder='+PublishWizard.UseNewFolder+'&isRDS='+PublishWizard.IsRasterDataSet+'&serviceJSON='+g_serviceJSON+'&serviceType='+PublishWizard.ServiceType";
        ((IAttributeAccessor)btnFinishWizard).SetAttribute("style", "display:none");
        btnFinishWizard.Clicked += new CallbackButtonClickEventHandler(FinishWizard);
        Controls.Add(btnFinishWizard);

        PublishGISResourcePanel = new Panel();
        PublishGISResourcePanel.ID = "PublishGISResourcePanel";

        Label1 = CreateLabel("Label1", "ServiceResourceLabel1");
        PublishGISResourcePanel.Controls.Add(Label1);
        Label2 = CreateLabel("Label2", "ResourcePrompt");
        PublishGISResourcePanel.Controls.Add(Label2);

        imgBrowse = new Image();
        imgBrowse.ID = "imgBrowse";
        imgBrowse.Height = Unit.Pixel(16);
        imgBrowse.ImageUrl = "~/Modules/Services/images/imgBrowse.gif";
        imgBrowse.Attributes["style"] = "cursor:pointer; vertical-align: middle";
        PublishGISResourcePanel.Controls.Add(imgBrowse);

        lblResourceTip = CreateLabel("lblResourceTip", "ResourceTip");
        PublishGISResourcePanel.Controls.Add(lblResourceTip);
        Label3 = CreateLabel("Label3", "NamePrompt");
        PublishGISResourcePanel.Controls.Add(Label3);
        Label4 = CreateLabel("Label4", "ServiceResourceLabel2");
        PublishGISResourcePanel.Controls.Add(Label4);
        Label5 = CreateLabel("Label5", "PublishToPrompt");
        PublishGISResourcePanel.Controls.Add(Label5);
        PublishGISResourcePanel.Controls.Add(CreateLabel(null, "ExistingFolder"));

        drlFolders = new DropDownList();
        drlFolders.ID = "drlFolders";
        PublishGISResourcePanel.Controls.Add(drlFolders);

        PublishGISResourcePanel.Controls.Add(CreateLabel(null, "NewFolder"));

        btnNext1 = CreateButton("btnNext1", "PublishWizard.ValidateGISResource();return false;", "ButtonNext");
        PublishGISResourcePanel.Controls.Add(btnNext1);
        btnCancel = CreateButton("btnCancel", "PublishWizard.CancelWizard();return false;", "Cancel");
        PublishGISResourcePanel.Controls.Add(btnCancel);

        Label6 = CreateLabel("Label6", "ServiceCapabilitiesLabel1");
        PublishGISResourcePanel.Controls.Add(Label6);
        Label7 = CreateLabel("Label7", "CapabilitiesPrompt");
        PublishGISResourcePanel.Controls.Add(Label7);

        btnPrev2 = CreateButton("btnPrev2", "PublishWizard.GoToSelectResourceStep();return false;", "ButtonPrevious");
        PublishGISResourcePanel.Controls.Add(btnPrev2);
        btnNext2 = CreateButton("btnNext2", "PublishWizard.GoToPublishSummaryStep();return false;", "ButtonNext");
        PublishGISResourcePanel.Controls.Add(btnNext2);
        btnCancel2 = CreateButton("btnCancel2", "PublishWizard.CancelWizard();return false;", "Cancel");
        PublishGISResourcePanel.Controls.Add(btnCancel2);

        Label8 = CreateLabel("Label8", "ServiceSummaryLabel1");
        PublishGISResourcePanel.Controls.Add(Label8);

        Button1 = CreateButton("Button1", "PublishWizard.GoToPreviousFromSummaryStep();return false;", "ButtonPrevious");
        PublishGISResourcePanel.Controls.Add(Button1);
        Button2 = CreateButton("Button2", "PublishWizard.FinishWizard(this);return false;", "Finish");
        PublishGISResourcePanel.Controls.Add(Button2);
        Button3 = CreateButton("Button3", "PublishWizard.CancelWizard();return false;", "Cancel");
        PublishGISResourcePanel.Controls.Add(Button3);

        Controls.Add(PublishGISResourcePanel);

        btnBrowser = new Button();
        btnBrowser.ID = "btnBrowser";
        btnBrowser.Attributes["style"] = "display:none";
        Controls.Add(btnBrowser);

        browserPanel = new Panel();
        browserPanel.ID = "browserPanel";
        browserPanel.Attributes["style"] = "display:none";
        browserPanel.BackColor = System.Drawing.Color.White;
        Controls.Add(browserPanel);

        browserModalDialogExtender = new AjaxControlToolkit.ModalPopupExtender();
        browserModalDialogExtender.ID = "browserModalDialogExtender";
        browserModalDialogExtender.Y = 25;
        browserModalDialogExtender.TargetControlID = "btnBrowser";
        browserModalDialogExtender.PopupControlID = "browserPanel";
        browserModalDialogExtender.BackgroundCssClass = "modalBackClass";
        Controls.Add(browserModalDialogExtender);
    }
}

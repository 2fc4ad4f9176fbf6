/*
 * Renders one table row per instantiation from a list of providers. Each row holds a radio button
 * in a shared group, whose value is the provider name, followed by a bold, HTML-encoded name
 * label. A counter advances after each call, so successive InstantiateIn calls walk the provider
 * list in order. The template must be instantiated no more times than there are providers.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

public class ProviderSettingsItemTemplate : ITemplate
{
	public ProviderSettingsItemTemplate(string serviceName, bool memberProvider, List<ProviderListItem> providers)
	{
        // The counter starts at zero, so the first instantiation renders the first provider.
        m_ctr = 0;
        m_serviceName = serviceName;
        m_providers = providers;
	}

    #region ITemplate Members

    private int m_ctr = 0;
    private string m_serviceName = String.Empty;
    private List<ProviderListItem> m_providers = null;

    public void InstantiateIn(Control container)
    {
        // With no providers, nothing is added and the counter does not move.
        if (m_providers == null || m_providers.Count <= 0)
            return;

        TableRow row = new TableRow();

        TableCell cell = new TableCell();
        HtmlInputRadioButton rb = new HtmlInputRadioButton();
        // Example: service "role" at position 2 gives rbcust_role_2. Each radio button gets a
        // distinct id, while all of them share the name grpStore and act as one group.
        string id = string.Format("rbcust_{0}_{1}", m_serviceName, m_ctr);
        rb.Attributes["id"] = id;
        rb.Name = "grpStore";
        rb.Value = m_providers[m_ctr].ProviderName;

        // The comparison lowercases the service name. Role radios call a different client-side
        // handler from store radios.
        if (m_serviceName.ToLower() == "role")
            rb.Attributes["onclick"] = "SecurityRoleType_OnRadioClicked(this);";
        else
            rb.Attributes["onclick"] = "SecurityStoreType_OnRadioClicked(this);";

        cell.Controls.Add(rb);
        row.Cells.Add(cell);

        cell = new TableCell();
        Label label = new Label();
        label.Font.Bold = true;
        label.Text = HttpUtility.HtmlEncode(m_providers[m_ctr].ProviderName);
        cell.Controls.Add(label);
        row.Cells.Add(cell);

        container.Controls.Add(row);

        // Moves on to the next provider for the following row.
        m_ctr++;
    }

    #endregion
}

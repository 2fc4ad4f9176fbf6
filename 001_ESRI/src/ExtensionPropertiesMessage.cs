/*
 * A serializable holder that carries an HTML fragment, a JavaScript string and a list of id
 * strings together; ids stays null until it is assigned.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ExtensionPropertiesMessage {
    private string _html;

    public string html {
        get { return _html; }
        set { _html = value; }
    }
    private string _javascript;

    public string javascript {
        get { return _javascript; }
        set { _javascript = value; }
    }
    private List<string> _ids;

    public List<string> ids {
        get { return _ids; }
        set { _ids = value; }
    }
}

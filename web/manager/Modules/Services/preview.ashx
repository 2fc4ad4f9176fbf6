<%@ WebHandler Language="C#" Class="preview" %>

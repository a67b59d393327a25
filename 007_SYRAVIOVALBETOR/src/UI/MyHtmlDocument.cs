/*
 * A wrapper around an MSHTML document object that reads form values from the page. The constructor
 * keeps the same object under three views, any of which may be null if the object does not support
 * it. Values are fetched by element id, with a type string choosing how to read each element.
 * Checked inputs that share a name are joined into a comma-separated list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace SYRAVIO.VALBETOR.UI
{
    class MyHtmlDocument
    {
        private mshtml.HTMLDocumentClass HDC;
        private mshtml.HTMLDocument HD;
        private mshtml.IHTMLDocument2 DOC;

        /// <summary>
        /// The `as` casts yield null rather than throwing when the object lacks an interface. Title
        /// and Url read DOC without a check, so they need an object that supports IHTMLDocument2.
        /// </summary>
        public MyHtmlDocument(Object HtmlDocumentObject)
        {
            Debug.Assert(HtmlDocumentObject != null);
            HD = HtmlDocumentObject as mshtml.HTMLDocument;
            HDC = HtmlDocumentObject as mshtml.HTMLDocumentClass;
            DOC = HtmlDocumentObject as mshtml.IHTMLDocument2;
        }

        internal string Title
        {
            get
            {
                return DOC.title;
            }
        }

        internal string Url
        {
            get
            {
                return DOC.url;
            }
        }

        /// <summary>
        /// all.item(id, 0) returns the first element matching the id, or null when DOC is null.
        /// </summary>
        private object getElementById(string objID)
        {
            object obj = null;
            if (DOC != null)
                obj = DOC.all.item(objID, 0);
            return obj;
        }

        /// <summary>
        /// Tries the class view first, then the interface view, and returns null if neither cast
        /// succeeded.
        /// </summary>
        private object getElementsByName(string objName)
        {
            if (HDC != null)
                return HDC.getElementsByName(objName);
            else if (HD != null)
                return HD.getElementsByName(objName);
            else
                return null;
        }

        /// <summary>
        /// The type string picks the element interface to cast to; an unrecognized type returns "".
        /// For radio buttons and checkboxes the result is the checked flag as a bool string, "True"
        /// or "False", not the value attribute.
        /// </summary>
        internal string GetObjetValueByObjID(string objectID, string type)
        {
            string value = "";
            switch (type)
            {
                case "input":
                case "file":
                case "hidden":
                    object o = getElementById(objectID);
                    mshtml.IHTMLInputElement ele = getElementById(objectID) as mshtml.IHTMLInputElement;
                    Debug.Assert(ele != null);
                    switch (ele.type.ToString())
                    {
                        case "radio":
                        case "checkbox":
                            value = ele.@checked.ToString();
                            break;
                        default:
                            value = ele.value;
                            break;
                    }
                    break;
                case "select":
                case "selectname":
                    mshtml.IHTMLSelectElement select = getElementById(objectID) as mshtml.IHTMLSelectElement;
                    Debug.Assert(select != null);
                    value = select.value;
                    break;
                case "text":
                    mshtml.IHTMLTextAreaElement textarea = getElementById(objectID) as mshtml.IHTMLTextAreaElement;
                    Debug.Assert(textarea != null);
                    value = textarea.value;
                    break;
                case "iframe":
                    mshtml.IHTMLFrameBase frame = getElementById(objectID) as mshtml.IHTMLFrameBase;
                    Debug.Assert(frame != null);
                    value = frame.src;
                    break;
            }
            // Callers always get a string, because a null element value is normalized to "".
            return value == null ? "" : value;
        }

        internal string GetCheckedValues(string objname)
        {
            string values = "";
            mshtml.IHTMLElementCollection els = getElementsByName(objname) as mshtml.IHTMLElementCollection;
            if (els != null)
            {
                for (int i = 0; i < els.length; i++)
                {
                    // item(name, i) fetches the i-th element carrying that name, and each is read
                    // as an input element.
                    mshtml.IHTMLInputElement input = els.item(objname, i) as mshtml.IHTMLInputElement;
                    if (input.@checked)
                    {
                        values += input.value + ",";
                    }
                }
                if (values != "")
                {
                    // Only the trailing separator is removed, so "a,b," becomes "a,b". When
                    // nothing is checked the result stays "".
                    values = values.Remove(values.LastIndexOf(","), 1);
                }
            }
            return values;
        }
    }
}

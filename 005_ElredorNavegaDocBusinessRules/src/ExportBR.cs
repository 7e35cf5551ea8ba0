/*
 * Turns invoice documents into one indented UTF-8 XML stream whose root, qdocList, holds one
 * SECTION_HEAD_ element for each document that has a header. Both GenerateUniversalInvoiceXML
 * overloads open a writer on the caller's stream, write the root, pass each document to DOC_export
 * in list order, and then close the root. The string overload first resolves each string through
 * the repository given to the constructor. DOC_export reads the client, invoice, supplier, voucher
 * and field-list sections of the source and rewrites them under a new nesting, with writeXmlNode
 * emitting each leaf. One writer is shared by all documents, so each DOC_export call must close
 * every element it opens.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.XPath;
using System.IO;
using System.Xml;

namespace Elredor.NavegaDoc.BusinessRules
{
    public class ExportBR
    {
        /// <summary>
        /// Used only by the string overload to turn each entry into a document; the static overload
        /// never reads it.
        /// </summary>
        private Elredor.DocumentRepository.RepositoryHelper di;

        public ExportBR(Elredor.DocumentRepository.RepositoryHelper repository)
        {
            di = repository;
        }

        /// <summary>
        /// Needs no repository, so it can be called without an instance. A null element in the list
        /// adds nothing to the output. Returns true whenever it finishes without an exception,
        /// whatever DOC_export reported.
        /// </summary>
        public static bool GenerateUniversalInvoiceXML(List<XElement> qdocList, Stream invoiceOutputData)
        {
            XmlTextWriter myXmlTextWriter;

            // The output starts with an XML declaration. The writer is flushed but not closed, so
            // the stream stays open and the caller still owns it.
            myXmlTextWriter = new XmlTextWriter(invoiceOutputData, System.Text.Encoding.UTF8);
            myXmlTextWriter.Formatting = Formatting.Indented;
            myXmlTextWriter.WriteStartDocument();
            myXmlTextWriter.WriteStartElement("qdocList");
            // List order is the order of SECTION_HEAD_ elements in the output. For example, two
            // documents where only the second has /DOC/SECTION_HEADER give a qdocList with one
            // child.
            foreach (XElement qdoc in qdocList)
            {
                DOC_export(qdoc, invoiceOutputData, myXmlTextWriter);
            }
            myXmlTextWriter.WriteEndElement();
            myXmlTextWriter.WriteEndDocument();
            // Flush is needed because the writer is never closed here. Without it, buffered output
            // might not reach the stream before the caller reads it.
            myXmlTextWriter.Flush();
            return true;
        }

        /// <summary>
        /// Gives the same output as the static overload, but each string is passed to di.Query and
        /// the element it returns is exported. A null result is skipped by DOC_export and writes
        /// nothing.
        /// </summary>
        public bool GenerateUniversalInvoiceXML(List<string> qdocList, Stream invoiceOutputData)
        {
            XmlTextWriter myXmlTextWriter;

            myXmlTextWriter = new XmlTextWriter(invoiceOutputData, System.Text.Encoding.UTF8);
            myXmlTextWriter.Formatting = Formatting.Indented;
            myXmlTextWriter.WriteStartDocument();
            myXmlTextWriter.WriteStartElement("qdocList");
            foreach (string qdoc in qdocList)
            {
                XElement document = di.Query(qdoc);
                DOC_export(document, invoiceOutputData, myXmlTextWriter);
            }
            myXmlTextWriter.WriteEndElement();
            myXmlTextWriter.WriteEndDocument();
            myXmlTextWriter.Flush();
            return true;
        }

        /// <summary>
        /// Returns false and writes nothing when qdoc or the stream is null; the stream is only
        /// checked, and all writing goes through myXmlTextWriter. When /DOC/SECTION_HEADER is
        /// absent it also writes nothing, but returns true.
        /// </summary>
        private static bool DOC_export(XElement qdoc, Stream invoiceOutputData, XmlWriter myXmlTextWriter)
        {
            if (qdoc == null || invoiceOutputData == null)
            {
                return false;
            }

            // Both paths are absolute, so they are resolved from the root of qdoc's tree rather
            // than relative to qdoc.
            XElement header = qdoc.XPathSelectElement("/DOC/SECTION_HEADER");
            // qdate sits beside SECTION_HEADER under DOC, but it is only written inside the
            // supplier block, so it is dropped when there is no header.
            XElement qDate = qdoc.XPathSelectElement("/DOC/qdate");

            if (header != null)
            {
                XElement head__client = header.XPathSelectElement("SECTION_HEAD_CLIENT");
                XElement head__invoice = header.XPathSelectElement("SECTION_HEAD_INVOICE");
                // Element matches only a direct child of the header. When SECTION_HEAD_ is
                // missing, the supplier, both field lists and the voucher details stay null, and
                // their output elements are written empty.
                XElement head__ = header.Element("SECTION_HEAD_");
                XElement head__supplier = null;
                IEnumerable<XElement> head__lower_fields = null;
                IEnumerable<XElement> head__upper_fields = null;
                XElement head__voucherDetails = null;

                if (head__ != null)
                {
                    head__supplier = head__.Element("SECTION_HEAD_SUPPLIER");
                    head__lower_fields = head__.XPathSelectElements("SECTION_HEAD_SUPPLIER_FIELD_LIST/SECTION_HEAD_SUPPLIER_FIELD");
                    head__upper_fields = head__.XPathSelectElements("SECTION_HEAD_SUPPLIER_HEADER_FIELD_LIST/SECTION_HEAD_SUPPLIER_HEADER_FIELD");
                    head__voucherDetails = head__.Element("SECTION_HEAD__VOUCHER_DETAILS");
                }

                // SECTION_HEAD_ wraps three siblings in a fixed order: SECTION_HEAD_SUPPLIER,
                // SECTION_HEAD__VOUCHER_DETAILS and SECTION_HEAD_SUPPLIER_FIELD_LIST. All three
                // are written even when their sources are missing.
                myXmlTextWriter.WriteStartElement("SECTION_HEAD_");

                // Collects the client, invoice and supplier leaves plus qdate; each is written
                // only when its source section exists.
                myXmlTextWriter.WriteStartElement("SECTION_HEAD_SUPPLIER");

                if (head__client != null)
                {
                    XElement head__client__description = head__client.Element("SECTION_HEAD_CLIENT_DESCRIPTION");
                    XElement head__client__URLWeb = head__client.Element("SECTION_HEAD_CLIENT_URLWEB");

                    if (head__client__description != null)
                    {
                        // Client values are trimmed. Each client section that is present must
                        // contain its _FIELD child, because .Value is read from it with no null
                        // check.
                        writeXmlNode(myXmlTextWriter, "SECTION_HEAD_CLIENT_DESCRIPTION", head__client__description.Element("SECTION_HEAD_CLIENT_DESCRIPTION_FIELD").Value.ToString().Trim());
                    }
                    if (head__client__URLWeb != null)
                    {
                        writeXmlNode(myXmlTextWriter, "SECTION_HEAD_CLIENT_URLWEB", head__client__URLWeb.Element("SECTION_HEAD_CLIENT_URLWEB_FIELD").Value.ToString().Trim());
                    }
                }

                if (head__invoice != null)
                {
                    XElement head__invoice__name = head__invoice.Element("SECTION_HEAD_CLIENT_DESCRIPTION");
                    // The name is read from the invoice section's SECTION_HEAD_CLIENT_DESCRIPTION
                    // child, the same tag the client section uses. That child must exist whenever
                    // the invoice section does.
                    writeXmlNode(myXmlTextWriter, "SECTION_HEAD_INVOICE_NAME", head__invoice__name.Element("SECTION_HEAD_CLIENT_DESCRIPTION_FIELD").Value.ToString().Trim());
                }
                // Unlike the name, the logo is optional: a missing invoice section or a missing
                // URL child skips it.
                XElement head__invoice__logo = head__invoice != null ? head__invoice.Element("SECTION_HEAD_CLIENT_URLWEB") : null;
                if (head__invoice__logo != null)
                {
                    writeXmlNode(myXmlTextWriter, "SECTION_HEAD_INVOICE_LOGO_FIELD", head__invoice__logo.Element("SECTION_HEAD_CLIENT_URLWEB_FIELD").Value.ToString().Trim());
                }

                if (head__supplier != null)
                {
                    // Supplier values are copied untrimmed, and all four children must be present
                    // once the supplier section exists.
                    writeXmlNode(myXmlTextWriter, "SECTION_HEAD_SUPPLIER_NAME", head__supplier.XPathSelectElement("SECTION_HEAD_SUPPLIER_NAME").Value.ToString());
                    writeXmlNode(myXmlTextWriter, "SECTION_HEAD_SUPPLIER_ADDRESS", head__supplier.XPathSelectElement("SECTION_HEAD_SUPPLIER_ADDRESS").Value.ToString());
                    writeXmlNode(myXmlTextWriter, "SECTION_HEAD_SUPPLIER_PHONE", head__supplier.XPathSelectElement("SECTION_HEAD_SUPPLIER_PHONE").Value.ToString());
                    writeXmlNode(myXmlTextWriter, "SECTION_HEAD_SUPPLIER_VATNUMBER", head__supplier.XPathSelectElement("SECTION_HEAD_SUPPLIER_VATNUMBER").Value.ToString());
                }

                if (qDate != null)
                {
                    writeXmlNode(myXmlTextWriter, "qdate", qDate.Value.ToString());
                }

                myXmlTextWriter.WriteEndElement();


                // This element is always written. Its four leaves appear only when the voucher
                // source exists, and in that case all four children are required.
                myXmlTextWriter.WriteStartElement("SECTION_HEAD__VOUCHER_DETAILS");
                if (head__voucherDetails != null)
                {
                    writeXmlNode(myXmlTextWriter, "SECTION_HEAD__VOUCHER_DETAILS_NUMBER", head__voucherDetails.XPathSelectElement("SECTION_HEAD__VOUCHER_DETAILS_NUMBER").Value.ToString());
                    writeXmlNode(myXmlTextWriter, "SECTION_HEAD__VOUCHER_DETAILS_DATE", head__voucherDetails.XPathSelectElement("SECTION_HEAD__VOUCHER_DETAILS_DATE").Value.ToString());
                    writeXmlNode(myXmlTextWriter, "SECTION_HEAD__VOUCHER_DETAILS_ITEM3", head__voucherDetails.XPathSelectElement("SECTION_HEAD__VOUCHER_DETAILS_ITEM3").Value.ToString());
                    writeXmlNode(myXmlTextWriter, "SECTION_HEAD__VOUCHER_DETAILS_ITEM4", head__voucherDetails.XPathSelectElement("SECTION_HEAD__VOUCHER_DETAILS_ITEM4").Value.ToString());
                }
                myXmlTextWriter.WriteEndElement();

                myXmlTextWriter.WriteStartElement("SECTION_HEAD_SUPPLIER_FIELD_LIST");

                if (head__lower_fields != null)
                {
                    // Each source SECTION_HEAD_SUPPLIER_FIELD acts as a container. Its child
                    // elements are the real fields, and each one becomes its own output field.
                    foreach (XElement arrayField in head__lower_fields)
                    {
                        foreach (XElement field in arrayField.Elements())
                        {
                            XElement head__supplier__fields__label = field.XPathSelectElement("SECTION_HEAD_SUPPLIER_FIELD_LABEL");
                            XElement head__supplier__fields__type = field.XPathSelectElement("SECTION_HEAD_SUPPLIER_FIELD_TYPE");
                            XElement head__supplier__fields__value = field.XPathSelectElement("SECTION_HEAD_SUPPLIER_FIELD_VALUE");


                            // A child missing its label, type or value is skipped. For example,
                            // label Ref, type text and value A1 with no _text or _b64 child give
                            // those three leaves, an empty VALUE_text, an empty VALUE_b64 and
                            // OptimizableInHTML true.
                            if (head__supplier__fields__label != null && head__supplier__fields__type != null && head__supplier__fields__value !=null)
                            {
                                myXmlTextWriter.WriteStartElement("SECTION_HEAD_SUPPLIER_FIELD");
                                writeXmlNode(myXmlTextWriter, "SECTION_HEAD_SUPPLIER_FIELD_LABEL", head__supplier__fields__label.Value);
                                writeXmlNode(myXmlTextWriter, "SECTION_HEAD_SUPPLIER_FIELD_TYPE", head__supplier__fields__type.Value);
                                writeXmlNode(myXmlTextWriter, "SECTION_HEAD_SUPPLIER_FIELD_VALUE", head__supplier__fields__value.Value);

                                XElement head__supplier__fields__text = field.XPathSelectElement("SECTION_HEAD_SUPPLIER_FIELD_VALUE_text");
                                XElement head__supplier__fields__b64 = field.XPathSelectElement("SECTION_HEAD_SUPPLIER_FIELD_VALUE_b64");

                                if (head__supplier__fields__text != null)
                                {
                                    writeXmlNode(myXmlTextWriter, "SECTION_HEAD_SUPPLIER_FIELD_VALUE_text", head__supplier__fields__text.Value.ToString());
                                }
                                else
                                {
                                    // Writing an empty element instead of leaving it out gives
                                    // every output field the same six leaves.
                                    writeXmlNode(myXmlTextWriter, "SECTION_HEAD_SUPPLIER_FIELD_VALUE_text", string.Empty);
                                }

                                if (head__supplier__fields__b64 != null)
                                {
                                    writeXmlNode(myXmlTextWriter, "SECTION_HEAD_SUPPLIER_FIELD_VALUE_b64", head__supplier__fields__b64.Value.ToString());
                                }
                                else
                                {
                                    writeXmlNode(myXmlTextWriter, "SECTION_HEAD_SUPPLIER_FIELD_VALUE_b64", string.Empty);
                                }

                                // Fields from the lower list are flagged true and header fields
                                // get false. This flag is what tells the two lists apart in the
                                // shared output list.
                                writeXmlNode(myXmlTextWriter, "OptimizableInHTML", "true");

                                myXmlTextWriter.WriteEndElement();
                            }
                        }
                    }
                }

                // Header fields go into the same SECTION_HEAD_SUPPLIER_FIELD_LIST as the lower
                // fields and come after them. As in the lower list, a child without label, type or
                // value is dropped.
                if (head__upper_fields != null)
                {
                    foreach (XElement arrayField in head__upper_fields)
                    {
                        // Nodes() is cast to XElement by the foreach, which throws
                        // InvalidCastException on a text or comment node, so the container must
                        // hold only elements.
                        foreach (XElement header_field in arrayField.Nodes())
                        {
                            if (header_field.XPathSelectElement("SECTION_HEAD_SUPPLIER_FIELD_TYPE") == null || header_field.XPathSelectElement("SECTION_HEAD_SUPPLIER_FIELD_LABEL") == null || header_field.XPathSelectElement("SECTION_HEAD_SUPPLIER_FIELD_VALUE") == null)
                                continue;

                            myXmlTextWriter.WriteStartElement("SECTION_HEAD_SUPPLIER_FIELD");

                            // Type is written before label here, the reverse of the lower list, so
                            // a reader that goes by position must allow for both orders.
                            writeXmlNode(myXmlTextWriter, "SECTION_HEAD_SUPPLIER_FIELD_TYPE", header_field.XPathSelectElement("SECTION_HEAD_SUPPLIER_FIELD_TYPE").Value.ToString());
                            writeXmlNode(myXmlTextWriter, "SECTION_HEAD_SUPPLIER_FIELD_LABEL", header_field.XPathSelectElement("SECTION_HEAD_SUPPLIER_FIELD_LABEL").Value.ToString());
                            writeXmlNode(myXmlTextWriter, "SECTION_HEAD_SUPPLIER_FIELD_VALUE", header_field.XPathSelectElement("SECTION_HEAD_SUPPLIER_FIELD_VALUE").Value.ToString());

                            XElement head__supplier__fields__text = header_field.XPathSelectElement("SECTION_HEAD_SUPPLIER_FIELD_VALUE_text");
                            XElement head__supplier__fields__b64 = header_field.XPathSelectElement("SECTION_HEAD_SUPPLIER_FIELD_VALUE_b64");

                            if (head__supplier__fields__text != null)
                            {
                                writeXmlNode(myXmlTextWriter, "SECTION_HEAD_SUPPLIER_FIELD_VALUE_text", head__supplier__fields__text.Value.ToString());
                            }
                            else
                            {
                                writeXmlNode(myXmlTextWriter, "SECTION_HEAD_SUPPLIER_FIELD_VALUE_text", string.Empty);
                            }

                            if (head__supplier__fields__b64 != null)
                            {
                                writeXmlNode(myXmlTextWriter, "SECTION_HEAD_SUPPLIER_FIELD_VALUE_b64", head__supplier__fields__b64.Value.ToString());
                            }
                            else
                            {
                                writeXmlNode(myXmlTextWriter, "SECTION_HEAD_SUPPLIER_FIELD_VALUE_b64", string.Empty);
                            }

                            writeXmlNode(myXmlTextWriter, "OptimizableInHTML", "false");

                            myXmlTextWriter.WriteEndElement();
                        }
                    }
                }


                // Closes the field list and then SECTION_HEAD_. Both must run so the shared writer
                // is balanced before the next document is written.
                myXmlTextWriter.WriteEndElement();

                myXmlTextWriter.WriteEndElement();
            }

            return true;
        }




        /// <summary>
        /// Writes one element with value as its text content, escaped by WriteString. Every leaf in
        /// the output comes through here.
        /// </summary>
        private static void writeXmlNode(XmlWriter myXmlTextWriter, string node, string value)
        {
            myXmlTextWriter.WriteStartElement(node);
            myXmlTextWriter.WriteString(value);
            myXmlTextWriter.WriteEndElement();
        }
    }
}

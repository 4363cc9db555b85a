/*
 * Turns a drawing-style XAML tree into one path-markup string, and also reads a description
 * attribute from an XML file and Base64-encodes an image file. For the path string,
 * GetSvgXamlShapeInfo asks GetXamlDrawingGroupsGeometries for one geometry per nested
 * DrawingGroup. Each of those comes from GetGroupGeometry, which recurses through child groups and
 * takes leaf shapes from GetGeometryOfGeometryDrawing. The collected geometries are then flattened
 * and unioned into a single outline, using Consts.ToleranceOfSvg2Xaml as an absolute tolerance.
 * The methods are static and share no state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media;
using System.Xml;
using System.Runtime.CompilerServices;

namespace Common.Gallery
{
     public class GalleryShapeHelper
     {
          [MethodImpl(MethodImplOptions.NoInlining)]
          public static string GetMetroStudioXamlShapeInfo(string filename)
          {
               var xmlXaml = new XmlDocument();
               try
               {
                    // Any failure returns null instead of throwing, whether the file is missing,
                    // the XML is malformed, or the element or attribute is absent (the null lookup
                    // throws and is caught).
                    xmlXaml.Load(filename);

                    // The indexer returns the document's child element whose qualified name,
                    // prefix included, is exactly "cc:CustomControlInfo".
                    return xmlXaml["cc:CustomControlInfo"].Attributes["DescriptionText"].InnerText.Trim();
               }
               catch (Exception)
               {
                    return null;
               }
          }

          [MethodImpl(MethodImplOptions.NoInlining)]
          public static string GetImageShapeInfo(string filename)
          {
               string retVal = null;

               try
               {
                    FileStream f = new FileStream(filename, FileMode.Open, FileAccess.Read);

                    BinaryReader b = new BinaryReader(f);

                    // The whole file is read in one call, so the Base64 string covers every byte
                    // of it.
                    var bytes = b.ReadBytes((int)f.Length);

                    retVal = Convert.ToBase64String(bytes);

                    b.Close();

                    f.Close();
               }
               catch (Exception)
               {
                    // Every failure, such as a missing file or a denied read, is rethrown as a
                    // plain Exception naming the file, without the original exception attached.
                    throw new Exception("Error Creating Image from file: " + filename);
               }

               return retVal;
          }

          [MethodImpl(MethodImplOptions.NoInlining)]
          public static string GetSvgXamlShapeInfo(XmlDocument xmlXaml)
          {
               string retVal;

               // This throws if the document has no DrawingGroup root or no DrawingGroup.Children
               // element; those exceptions are not caught here.
               var geoms = GetXamlDrawingGroupsGeometries(xmlXaml);

               PathGeometry unifiedPathGeom = null;

               foreach (Geometry geom in geoms)
               {
                    if (unifiedPathGeom == null)
                    {
                         // The first geometry is only flattened, so with a single geometry the
                         // output is that shape turned into line segments, with nothing combined.
                         unifiedPathGeom = geom.GetFlattenedPathGeometry(Consts.ToleranceOfSvg2Xaml, ToleranceType.Absolute);
                    }
                    else
                    {
                         // Union merges overlapping shapes into one outline rather than keeping
                         // separate figures.
                         unifiedPathGeom = PathGeometry.Combine(unifiedPathGeom, geom, GeometryCombineMode.Union, null, Consts.ToleranceOfSvg2Xaml, ToleranceType.Absolute);
                    }
               }

               if (unifiedPathGeom != null)
               {
                    // The result is the figures' path-markup text, for example "M0,0L10,0 10,10z"
                    // for a flattened square; with no geometries the result is an empty string,
                    // not null.
                    retVal = unifiedPathGeom.Figures.ToString();
               }
               else
               {
                    retVal = "";
               }

               return retVal;
          }

          [MethodImpl(MethodImplOptions.NoInlining)]
          public static List<Geometry> GetXamlDrawingGroupsGeometries(XmlDocument xmlXaml)
          {
              var geometries = new List<Geometry>();

              XmlNode rootChild = null;
              // Only the document's top-level nodes are searched, and the name check ignores case
              // but not prefix, so "drawinggroup" matches while "x:DrawingGroup" does not.
              foreach (var child in xmlXaml.ChildNodes)
              {
                  if (child is XmlNode && ((XmlNode)child).Name.ToUpper().Equals("DRAWINGGROUP"))
                  {
                      rootChild = (XmlNode)child;
                      break;
                  }
              }

              if (rootChild == null)
              {
                  throw new Exception("Error finding DrawingGroup in XAML DOM structure");
              }

              XmlNode groupChildren = null;
              // Only the first DrawingGroup.Children element directly under the root is used; any
              // others are ignored.
              foreach (var child in rootChild.ChildNodes)
              {
                  if (child is XmlNode && ((XmlNode)child).Name.ToUpper().Equals("DRAWINGGROUP.CHILDREN"))
                  {
                      groupChildren = (XmlNode)child;
                      break;
                  }
              }

              if (groupChildren == null)
              {
                  throw new Exception("Expected to find XAML DrawingGroup.Children element. No DrawingGroup.Children found");
              }

              // Only nested DrawingGroup elements become geometries here; a GeometryDrawing placed
              // directly under the root's Children is skipped.
              foreach (var child in groupChildren.ChildNodes)
              {
                  if (child is XmlNode && ((XmlNode)child).Name.ToUpper().Equals("DRAWINGGROUP"))
                  {
                      var geom = GetGroupGeometry((XmlNode)child);
                      if (geom != null)
                      {
                          geometries.Add(geom);
                      }
                  }
              }
              return geometries;
          }

          [MethodImpl(MethodImplOptions.NoInlining)]
          public static Geometry GetGroupGeometry(XmlNode groupNode)
          {
              if (groupNode == null)
              {
                  return null;
              }

              string transformStr = null;
              // A missing Transform attribute makes the indexer return null, and reading InnerText
              // then throws; the catch turns that into "no transform".
              try
              {
                  transformStr = groupNode.Attributes["Transform"].InnerText;
              }
              catch (Exception)
              {
                  transformStr = null;
              }

              List<Geometry> myGeomObjs = new List<Geometry>();

              foreach (var child in groupNode.ChildNodes)
              {
                  Geometry childGeom = null;

                  if (child is XmlNode)
                  {
                      XmlNode childNode = (XmlNode)child;

                      if (childNode.Name.ToUpper().Equals("GEOMETRYDRAWING"))
                      {
                          childGeom = GetGeometryOfGeometryDrawing(childNode);
                      }
                      else if (childNode.Name.ToUpper().Equals("DRAWINGGROUP"))
                      {
                          childGeom = GetGroupGeometry(childNode);
                      }

                      if (childGeom != null)
                      {
                          myGeomObjs.Add(childGeom);
                      }
                  }
              }

              // With a transform, the children are gathered as separate figures and moved
              // together; without one, they are unioned into one outline.
              if (transformStr != null)
              {
                  //  This Transform will be applied to any Group child nodes geometry as well as any
                  // Geometry Drawing child nodes geometry
                  var unifiedPathGeom = new PathGeometry();
                  // For example, two child squares with Transform="1,0,0,1,10,0" stay as two
                  // figures and are both shifted 10 units right. If there are no children, this
                  // branch returns an empty PathGeometry, which callers keep because it is not
                  // null.
                  foreach (Geometry geom in myGeomObjs)
                  {
                      unifiedPathGeom.AddGeometry(geom);
                  }
                  unifiedPathGeom.Transform = Transform.Parse(transformStr);
                  return unifiedPathGeom;
              }
              else
              {
                  Geometry unifiedGeom = null;

                  // If there are no children, unifiedGeom stays null, and
                  // GetXamlDrawingGroupsGeometries then leaves this group out.
                  foreach (Geometry geom in myGeomObjs)
                  {
                      if (unifiedGeom == null)
                      {
                          unifiedGeom = geom;
                      }
                      else
                      {
                          unifiedGeom = PathGeometry.Combine(unifiedGeom, geom, GeometryCombineMode.Union, null, Consts.ToleranceOfSvg2Xaml, ToleranceType.Absolute);
                      }
                  }
                  return unifiedGeom;
              }
          }

          [MethodImpl(MethodImplOptions.NoInlining)]
          public static Geometry GetGeometryOfGeometryDrawing(XmlNode geometryDrawingNode)
          {
              string geometryStr = null;
              string transformStr = null;
              // If the node itself is null, the attribute access throws here and is caught, so the
              // null check below still returns null.
              try
              {
                  // A missing Geometry or Transform attribute ends up as null here, the same way as
                  // in GetGroupGeometry.
                  geometryStr = geometryDrawingNode.Attributes["Geometry"].InnerText;
                  // When Geometry exists but Transform does not, geometryStr keeps its value and
                  // only transformStr is reset to null. When Geometry is missing, both stay null
                  // and the child-element route below is used.
                  transformStr = geometryDrawingNode.Attributes["Transform"].InnerText;
              }
              catch (Exception)
              {
                  transformStr = null;
              }

              if (geometryDrawingNode == null)
              {
                  return null;
              }

              Geometry geom = null;

              try
              {
                  // An inline Geometry attribute takes priority; child elements are read only when
                  // it is absent.
                  if (geometryStr != null)
                  {
                      // A parse error from malformed path data or transform text is caught below
                      // and makes the method return null.
                      geom = Geometry.Parse(geometryStr);
                      if (transformStr != null)
                      {
                          // The geometry is wrapped in a PathGeometry so the transform can be set
                          // on the wrapper without changing the parsed geometry.
                          var unifiedPathGeom = new PathGeometry();
                          unifiedPathGeom.AddGeometry(geom);
                          unifiedPathGeom.Transform = Transform.Parse(transformStr);
                          geom = unifiedPathGeom;
                      }
                  }
                  else
                  {
                      foreach (var child in geometryDrawingNode.ChildNodes)
                      {
                          if (child is XmlNode)
                          {
                              var n = (XmlNode)child;
                              if (n.Name.ToUpper().Equals("GEOMETRY"))
                              {
                                  // Each Geometry.Transform element found replaces geom, so the
                                  // last one in document order decides the result. If none is
                                  // found, the method returns null.
                                  foreach (var geomChild in n.ChildNodes)
                                  {
                                      if (geomChild is XmlNode)
                                      {
                                          if (((XmlNode)geomChild).Name.ToUpper().Equals("GEOMETRY.TRANSFORM"))
                                          {
                                              // The Matrix attribute's text is parsed as path
                                              // data, and the element's Transform attribute is
                                              // then applied to it. A missing attribute throws and
                                              // makes the method return null.
                                              var geoStr = ((XmlNode)geomChild).Attributes["Matrix"].InnerText.Trim();
                                              var geo = Geometry.Parse(geoStr);

                                              var unifiedPathGeom = new PathGeometry();
                                              unifiedPathGeom.AddGeometry(geo);

                                              var transStr = ((XmlNode)geomChild).Attributes["Transform"].InnerText.Trim();
                                              unifiedPathGeom.Transform = Transform.Parse(transStr);
                                              geom = unifiedPathGeom;
                                          }
                                      }
                                  }
                              }
                          }
                      }

                  }
              }
              catch (Exception)
              {
                  return null;
              }

              return geom;
          }
     }
}
